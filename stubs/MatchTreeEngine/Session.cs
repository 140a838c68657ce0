// Stand-in for the match-3 engine's session (SessionAssistant, Counter, ResultGameController,
// LevelProfile and the engine's enums): a plain stand-in, no board logic. Counters hold values and
// raise their change events; a session starts with the level's goals and limit and raises the
// result events as its counters reach their ends: no moves left, no time left, every goal done.
// Compiled into the game's assembly (src/Game.csproj), as its slots take the game's BlockInterface.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MatchTreeEngine
{
    public enum FieldTarget { Score, Block, SugarDrop, Color, Branch, Weed, CrabChest }

    public enum Limitation { Moves, Time }

    public enum Windows { window_start_game, window_finish_level, window_show_targets, window_buy_turns, view_target_panel }

    public enum eDirectionChip { hLeft, hRight, vTop }

    /// <summary>A value with change events; onIncrease also follows a rise.</summary>
    public class Counter
    {
        int value;
        public event System.Action<int> onChange;
        public event System.Action<int> onIncrease;

        public int Value
        {
            get { return value; }
            set
            {
                if (value == this.value) return;
                bool rise = value > this.value;
                this.value = value;
                onChange?.Invoke(value);
                if (rise) onIncrease?.Invoke(value);
            }
        }

        public override string ToString() { return value.ToString(); }
    }

    /// <summary>The result events of a session, for the screens around the board.</summary>
    public static class ResultGameController
    {
        public static System.Action onStartGame;
        public static System.Action onFinishMoves;
        public static System.Action onVictoryGame;
        public static System.Action onGameOver;
    }

    /// <summary>A level: its field, goals and limit (moves, or seconds).</summary>
    [System.Serializable]
    public class LevelProfile
    {
        public static LevelProfile main;

        public int width = 1;
        public int height = 1;
        /// <summary>The level of the block on each cell (0: none), row by row.</summary>
        public int[] blocks = new int[0];
        public List<FieldTarget> targets = new List<FieldTarget>();
        public int[] countOfEachTargetCount = new int[0];
        public Limitation limitation;
        public int limit;

        public int GetStartCountByTarget(FieldTarget target, int id)
        {
            if (target == FieldTarget.Block) return blocks.Count(level => level > 0);
            return id < countOfEachTargetCount.Length ? countOfEachTargetCount[id] : 0;
        }
    }

    public class SessionAssistant : MonoBehaviour
    {
        public static SessionAssistant main;

        public int blockCounter;
        public int branchCounter;
        public int weedCounter;
        public int targetChestCount;
        public int targetSugarCount;
        public Counter movesCount = new Counter();
        public Counter scoreCounter = new Counter();
        public Counter timeLeft = new Counter();
        [System.NonSerialized]
        public GameObject Crab;

        public event System.Action OnReset;
        public event System.Action OnPreVictoryProcess;

        readonly Dictionary<KeyValuePair<FieldTarget, int>, Counter> targetCounters = new Dictionary<KeyValuePair<FieldTarget, int>, Counter>();
        internal Limitation limitation;
        internal bool playing;
        bool started;
        float second;
        ControlAssistant control;

        void Awake()
        {
            main = this;
            control = GetComponent<ControlAssistant>();
            movesCount.onChange += moves =>
            {
                if (playing && limitation == Limitation.Moves && moves <= 0) ResultGameController.onFinishMoves?.Invoke();
            };
            timeLeft.onChange += time =>
            {
                if (playing && limitation == Limitation.Time && time <= 0)
                {
                    playing = false;
                    ResultGameController.onGameOver?.Invoke();
                }
            };
        }

        public void StartSession(IEnumerable<FieldTarget> targets, Limitation limitation)
        {
            if (started) OnReset?.Invoke();
            started = true;
            this.limitation = limitation;
            foreach (FieldTarget target in targets)
                if (target != FieldTarget.Score) GetTargetCounter(target, 0);
            scoreCounter.Value = 0;
            playing = true;
            if (limitation == Limitation.Moves) movesCount.Value = LevelProfile.main.limit;
            else timeLeft.Value = LevelProfile.main.limit;
            ResultGameController.onStartGame?.Invoke();
        }

        /// <summary>What remains of a goal (for colours, of colour id), from the level's start count.</summary>
        public Counter GetTargetCounter(FieldTarget target, int id)
        {
            KeyValuePair<FieldTarget, int> key = new KeyValuePair<FieldTarget, int>(target, id);
            Counter counter;
            if (!targetCounters.TryGetValue(key, out counter))
            {
                counter = new Counter();
                counter.Value = LevelProfile.main.GetStartCountByTarget(target, id);
                targetCounters[key] = counter;
            }
            return counter;
        }

        /// <summary>No crab walks this stand-in's field.</summary>
        public void CheckCrabMovement() { }

        /// <summary>Each frame: the clock of a timed level, the blocks left, and the goals.</summary>
        void Update()
        {
            if (!playing) return;
            if (limitation == Limitation.Time && !control.paused && (second += Time.deltaTime) >= 1f)
            {
                second -= 1f;
                timeLeft.Value--;
            }
            Counter blocks;
            if (targetCounters.TryGetValue(new KeyValuePair<FieldTarget, int>(FieldTarget.Block, 0), out blocks))
                blocks.Value = blockCounter;
            if (playing && targetCounters.Count > 0 && targetCounters.Values.All(c => c.Value <= 0))
            {
                playing = false;
                OnPreVictoryProcess?.Invoke();
                ResultGameController.onVictoryGame?.Invoke();
            }
        }
    }

    /// <summary>The player's input on the board.</summary>
    public class ControlAssistant : MonoBehaviour
    {
        [System.NonSerialized]
        public Camera controlCamera;
        internal bool paused;

        public void Pause() { paused = true; }

        public void Resume() { paused = false; }

        /// <summary>
        /// A move the player makes at the cell "x,y": its slot is crushed, and on a moves level one
        /// move is spent. Ignored while paused, after the session, or with no moves left.
        /// </summary>
        public void Move(string cell)
        {
            SessionAssistant session = SessionAssistant.main;
            bool moves = session.limitation == Limitation.Moves;
            if (paused || !session.playing || moves && session.movesCount.Value <= 0) return;
            string[] xy = cell.Split(',');
            FieldAssistant.main.SlotCrush(int.Parse(xy[0]), int.Parse(xy[1]), false);
            if (moves) session.movesCount.Value--;
        }
    }
}
