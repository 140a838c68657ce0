using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Каждый день, 7 дней
/// Инструменты и оружие должны чередоваться
/// Если в базе уже есть бейлиф, выпадает патрон.
/// </summary>
public class DailyDayBonusScreen : ScreenBase
{
    [SerializeField]
    private Animator DailyBonusArrowAnimator;
    [SerializeField]
    private Text DailyBonusBottomText;
    [SerializeField]
    private Text DailyBonusRewardText;
    [SerializeField]
    private Text DailyBonusBottomRewardText;
    [SerializeField]
    private Text GetDailyBonusButtonText;
    [SerializeField]
    private DailyBonusFolderController[] Folders;

    private const string DAILY_DAY_BONUS_TOOLS = "DAILY_DAY_BONUS_TOOLS";
    private const string DAILY_DAY_BONUS_CURRENT_DAY = "DAILY_DAY_BONUS_CURRENT_DAY";
    private const string DAILY_DAY_BONUS_BAILIFF = "DAILY_DAY_BONUS_BAILIFF";

    private int currentDailyDay;
    private AudioSource sound;
    private string[] tools = 
    {
        "soap", "plastic_fork", "glass_shard", "metal_sheet", 
        "magazine", "wire", "duct_tape", "drill", 
        "bolts", "glue", "bandage", "sand", 
        "cushion", "foil", "combustible_liquid", "barbed_wire"
    };
    private string[] weapons = 
    {
        "screwdriver", "glass_shiv", "wire_shiv", "shiv", 
        "knuckles", "shield_paper", "vitamins", "chain", 
        "bottle", "bandage"
    };

    /// <summary>
    /// Tools are set before the day-7 text reads Folders[6], and the saved day is loaded before
    /// ShowBonus uses it as an index into Folders.
    /// </summary>
    void Start()
    {
        sound = GetComponent<AudioSource>();

        SetFolderTools();
        
        DailyBonusRewardText.text = Folders[6].ToolName != "bullet" ?
                          Localization.Instance.GetLocale("DAILY_DAY_BONUS2") : // На 7-й день ты получишь:
                          Localization.Instance.GetLocale("DAILY_DAY_BONUS2a"); // На 7-й день ты получишь удивительный Бонус, который может быть полезен.

        currentDailyDay = SaveLoadXML.GetGameData().GetValue<int>(DAILY_DAY_BONUS_CURRENT_DAY, 0);
        
        // Only calendar dates are compared. The same date means the bonus can be claimed and a
        // later date means still waiting. An earlier date means a day was missed, so the streak
        // restarts at day 0.
        if (GameData.current.nextDailyBonusTime.Date == DateTime.Now.Date)
        { // если наступил следующий день, показываем бонус дня.
            ShowBonus();
        }
        else if (GameData.current.nextDailyBonusTime.Date > DateTime.Now.Date)
        { // если время еще не наступило до бонуса, показываем таймер.
            ShowTimer();
        }
        else
        { // если не получил сегодня бонус, показываем его.
            ResetBonus();
        }

        SetOk();
    }

    private void SetFolderTools()
    {
        // Saved names are reused so the week keeps the same rewards across launches. The saved
        // list must not be longer than Folders.
        if (SaveLoadXML.GetGameData().HasKey(DAILY_DAY_BONUS_TOOLS))
        { // если есть, забираем список бонусов с прошлого раза
            var folderToolNames = new List<string>(SaveLoadXML.GetGameData().GetArrayValue(DAILY_DAY_BONUS_TOOLS, null));

            for (int i = 0; i < folderToolNames.Count; i++)
            { // для каждой папки ставим бонус дня
                Folders[i].SetTool(folderToolNames[i]);
            }
        }
        else
        { // если нет, устанавливаем новые бонусы
            SetNewTools();
        }
    }

    /// <summary>
    /// Folders 0, 1, 3 and 5 get distinct tools, folders 2 and 4 get distinct weapons, and folder 6
    /// gets the special item, so Folders needs at least seven entries. "bandage" is in both lists,
    /// so it can appear twice in one week.
    /// </summary>
    private void SetNewTools()
    {
        // Рандомно добавляем инструменты
        var toolsIndex = new int[] { 0, 1, 3, 5 };
        var toolNames = GetRandomTools(toolsIndex.Length, tools);
        for (int i = 0; i < toolNames.Count; i++)
        {
            Folders[toolsIndex[i]].SetTool(toolNames[i]);
        }
        // Рандомно добавляем оружие
        var weaponIndex = new int[] { 2, 4 };
        toolNames = GetRandomTools(weaponIndex.Length, weapons);
        for (int i = 0; i < toolNames.Count; i++)
        {
            Folders[weaponIndex[i]].SetTool(toolNames[i]);
        }

        // Последний бонус разный
        if (!SaveLoadXML.GetGameData().HasKey(DAILY_DAY_BONUS_BAILIFF))
        {
            //Остальные бонусы особые для первого входа
            SaveLoadXML.GetGameData().SetValue<bool>(DAILY_DAY_BONUS_BAILIFF, true);
            Folders[6].SetTool("bailiff");
        }
        else
        {
            Folders[6].SetTool("bullet");
        }

        // Записываем новый список бонусов в папки
        toolNames = new List<string>();
        foreach(var folder in Folders)
        {
            toolNames.Add(folder.ToolName);
        }

        // This only sets the value. The file is written later by SaveGameDataXML.
        SaveLoadXML.GetGameData().SetValue(DAILY_DAY_BONUS_TOOLS, toolNames.ToArray());
    }

    // Вытаскиваем рандомные бонусы
    private List<string> GetRandomTools(int count, string[] names)
    {
        // Picks distinct indexes by retrying. count must not exceed names.Length or this loop
        // never ends.
        var indexes = new List<int>();
        while (count > indexes.Count)
        {
            var index = UnityEngine.Random.Range(0, names.Length);
            if (!indexes.Exists(x => x == index))
                indexes.Add(index);
        }

        var toolNames = new List<string>();
        foreach (var index in indexes)
        {
            toolNames.Add(names[index]);
        }

        return toolNames;
    }

    /// <summary>
    /// Folders below currentDailyDay are ticked. For example, day 3 ticks folders 0 to 2.
    /// </summary>
    private void SetOk()
    {
        DailyBonusArrowAnimator.SendMessage("DisplayDigitalValue", currentDailyDay);

        for (int i = 0; i < Folders.Length; i++)
        {
            Folders[i].SetOk(i < currentDailyDay);
        }
    }

    /// <summary>
    /// Setting the time to now makes its date equal today, so OnButtonClick accepts the claim.
    /// </summary>
    private void ResetBonus()
    {
        currentDailyDay = 0;

        SaveLoadXML.GetGameData().SetValue<int>(DAILY_DAY_BONUS_CURRENT_DAY, currentDailyDay);
        GameData.current.nextDailyBonusTime = DateTime.Now;

        ShowBonus();

        // Save GameData
        SaveLoadXML.SaveGameDataXML(null);
    }

    private void ShowBonus()
    {
        GetDailyBonusButtonText.text = Localization.Instance.GetLocale("DAILY_DAY_BONUS4"); //Принять
        DailyBonusBottomText.text = Localization.Instance.GetLocale("DAILY_DAY_BONUS3"); // Твой дневной бонус
        if (Folders[currentDailyDay].ToolName == "bullet")
        {
            DailyBonusBottomRewardText.text = Localization.Instance.GetLocale("DAILY_DAY_BONUS2a");
        } else
        {
            DailyBonusBottomRewardText.text = PlayerInfo.Instance.GetItemText(Folders[currentDailyDay].ToolName);
        }
    }

    private void ShowTimer()
    {
        GetDailyBonusButtonText.text = Localization.Instance.GetLocale("DAILY_DAY_BONUS5"); // Перейти
        DailyBonusBottomText.text = Localization.Instance.GetLocale("DAILY_DAY_BONUS6"); // Бонус в
        StartCoroutine(ShowTimeCoroutine());
    }

    IEnumerator ShowTimeCoroutine()
    {
        TimeSpan time_difference = TimeSpan.MaxValue;
        // Plays the tick and refreshes every second until the target passes. A negative difference
        // keeps the last text, and on expiry the day's bonus is shown.
        do
        {
            if(!GameData.current.mute && sound)
                sound.Play();

            time_difference = GameData.current.nextDailyBonusTime.Subtract(DateTime.Now);
            if (time_difference >= TimeSpan.Zero)
            {
                DailyBonusBottomRewardText.text = String.Format("{0:00}:{1:00}:{2:00}", time_difference.Hours, time_difference.Minutes, time_difference.Seconds);
            }
            yield return new WaitForSeconds(1f);
        }
        while (time_difference > TimeSpan.Zero );

        ShowBonus();
    }

    private void ReloadDailyBonusTimer()
    {
        // The next claim opens at 00:01 tomorrow. The random 9 to 20 hour shift only moves the
        // reminder. For example, a claim at 22:30 with a roll of 9 sends 10 h 31 min, which is
        // 37860 s.
        DateTime startTime = DateTime.Now;
        DateTime tomorrow = startTime.AddDays(1);
        DateTime endTime = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, 0, 1, 0);
        GameData.current.nextDailyBonusTime = endTime;

        // random time of half
        endTime = endTime.AddHours(UnityEngine.Random.Range(9, 21));

        TimeSpan difference = endTime.Subtract(startTime); //how many seconds until next time

        // Send local notification
        SendMessage("SendNotification", (long)difference.TotalSeconds);

        SaveLoadXML.SaveGameDataXML(null);
    }

    public void OnButtonClick()
    {
        //Проверка на свой день сегодня или нет
        if (GameData.current.nextDailyBonusTime.Date != DateTime.Now.Date)
        { // Если время не пришло - закрываем.
            Destroy(gameObject);
            return;
        }

        // Вытаскиваем инструмент дня.
        Folders[currentDailyDay].GetTool();

        // Проверяем последний день или нет..
        currentDailyDay++;
        // After index 6 a fresh week is rolled and shown at once.
        if (currentDailyDay > 6)
        { // закончились дни, создаем по новой
            currentDailyDay = 0;
            SetNewTools();
            DailyBonusRewardText.text = Folders[6].ToolName != "bullet" ?
                          Localization.Instance.GetLocale("DAILY_DAY_BONUS2") : // На 7-й день ты получишь:
                          Localization.Instance.GetLocale("DAILY_DAY_BONUS2a"); // На 7-й день ты получишь удивительный Бонус, который может быть полезен.
            foreach (var folder in Folders)
            {
                folder.ShowTool();
            }
        }
        // This must come before ReloadDailyBonusTimer, which writes the save file including this
        // value.
        SaveLoadXML.GetGameData().SetValue<int>(DAILY_DAY_BONUS_CURRENT_DAY, currentDailyDay);
        
        // Перезагружаем таймер только после валидного получения бонуса
        ReloadDailyBonusTimer();
        ShowTimer();
        

        //animate number
        DailyBonusArrowAnimator.SendMessage("DisplayDigitalValue", currentDailyDay);
    }
}
