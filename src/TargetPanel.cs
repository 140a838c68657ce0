/*
 * In-game HUD that shows the level goals, the score, and either moves or time left, depending on
 * LevelProfile.main.limitation. Labels update through Counter change and increase events. Awake
 * makes this panel Instance. Initialize runs at Start and again on each SessionAssistant OnReset,
 * and each run adds new handlers to the counters.
 */
using MatchTreeEngine;
using UnityEngine;
using UnityEngine.UI;

public class TargetPanel : MonoBehaviour {
    [SerializeField]
    private LevelTargetsController targetsController;
    [SerializeField]
    private Text labelScore;
    [SerializeField]
    private Text labelMoves;
    [SerializeField]
    private Text labelTime;

    public static TargetPanel Instance { get; private set; }

    private void Awake() {
        TargetPanel.Instance = this;
    }

    private void Start() {
        this.Initialize();
        SessionAssistant.main.OnReset += this.Initialize;
    }

    public void Initialize() {
        this.targetsController.FillLevelTargets(Windows.view_target_panel, true);

        this.SubscribeLabelByCounter(SessionAssistant.main.scoreCounter, this.labelScore);

        // Only one of the moves and time containers is shown, and only the label in that one is
        // subscribed.
        if(LevelProfile.main.limitation == Limitation.Moves) {
            this.SubscribeLabelByCounter(SessionAssistant.main.movesCount, this.labelMoves);
            this.labelTime.transform.parent.gameObject.SetActive(false);
            this.labelMoves.transform.parent.gameObject.SetActive(true);
        }
        else {
            this.SubscribeLabelByCounter(SessionAssistant.main.timeLeft, this.labelTime);
            this.labelTime.transform.parent.gameObject.SetActive(true);
            this.labelMoves.transform.parent.gameObject.SetActive(false);
        }
    }

    private void SubscribeLabelByCounter(Counter counter, Text label) {
        // The label starts from the counter's text. A change writes the new number, and an
        // increase pulses the label's parent.
        label.text = counter.ToString();

        counter.onChange += (int count) => {
            this.UpdateValue(label, count);
        };

        counter.onIncrease += (int count) => {
            this.IncreaseValue(label, count);
        };
    }

    private void UpdateValue(Text label, int count) {
        label.text = count.ToString();
    }

    private void IncreaseValue(Text label, int count) {
        // The count is not used here. The label's parent must have a PulsingObject.
        label.transform.parent.GetComponent<PulsingObject>().Pulse();
    }
}
