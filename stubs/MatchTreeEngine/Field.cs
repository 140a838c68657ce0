// Stand-in for the match-3 engine's field (FieldAssistant, Slot, SlotGravity, Chip, SimpleChip,
// the chip animation and the engine's content, effect and sound services): a plain stand-in with
// no matching, swapping or falling. Slots hold chips and blocks; a crushed slot crushes its block,
// or destroys its chip (a chip with a function of its own, a bomb, destroys itself through it);
// reshading refills an empty slot that has gravity with a new chip. Animations only remember the
// clip played, as nothing animates here. Compiled into the game's assembly (src/Game.csproj).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MatchTreeEngine
{
    public class Field
    {
        public int width;
        public int height;
        public int[,] blocks;
    }

    public class FieldAssistant : MonoBehaviour
    {
        public static FieldAssistant main;

        /// <summary>The level this field plays; it becomes LevelProfile.main.</summary>
        public LevelProfile level = new LevelProfile();
        public Field field;
        internal Slot[,] slots;

        void Awake()
        {
            main = this;
            LevelProfile.main = level;
        }

        /// <summary>Builds the slots under "Slots": a block where the level has one, a chip elsewhere.</summary>
        public void CreateField(bool force)
        {
            LevelProfile profile = LevelProfile.main;
            field = new Field { width = profile.width, height = profile.height, blocks = new int[profile.width, profile.height] };
            slots = new Slot[profile.width, profile.height];
            Transform root = new GameObject("Slots").transform;
            root.SetParent(transform, false);
            for (int y = 0; y < field.height; y++)
                for (int x = 0; x < field.width; x++)
                {
                    Slot slot = new GameObject("Slot" + x + "_" + y).AddComponent<Slot>();
                    slot.transform.SetParent(root, false);
                    slot.x = x;
                    slot.y = y;
                    slots[x, y] = slot;
                    int i = y * field.width + x;
                    field.blocks[x, y] = i < profile.blocks.Length ? profile.blocks[i] : 0;
                    if (field.blocks[x, y] > 0)
                    {
                        BlockInterface block = ContentAssistant.main.GetItem("Block").GetComponent<BlockInterface>();
                        block.level = field.blocks[x, y];
                        slot.SetBlock(block);
                        block.Initialize();
                    }
                    else
                        slot.SetChip(ContentAssistant.main.GetItem("SimpleChip").GetComponent<Chip>());
                }
        }

        /// <summary>The slot at x, y; null outside the field.</summary>
        public Slot GetSlot(int x, int y)
        {
            return x < 0 || y < 0 || x >= field.width || y >= field.height ? null : slots[x, y];
        }

        public void DisableSlotGravity(int x, int y)
        {
            Slot slot = GetSlot(x, y);
            if (slot) slot.gravity = false;
        }

        public void RestoreSlotGravity(int x, int y)
        {
            Slot slot = GetSlot(x, y);
            if (slot) slot.gravity = true;
        }

        public void SlotCrush(int x, int y, bool force)
        {
            Slot slot = GetSlot(x, y);
            if (slot) slot.Crush(force);
        }
    }

    public class Slot : MonoBehaviour
    {
        public int x;
        public int y;
        public bool gravity = true;
        public BlockInterface block;
        public Chip chip;

        public void SetBlock(BlockInterface block)
        {
            this.block = block;
            if (block == null) return;
            block.slot = this;
            block.transform.SetParent(transform, false);
        }

        public void SetChip(Chip chip)
        {
            this.chip = chip;
            chip.parentSlot = this;
            chip.transform.SetParent(transform, false);
            chip.SendMessage("InitChipFunction", SendMessageOptions.DontRequireReceiver);
        }

        public void Crush(bool force)
        {
            if (block) block.BlockCrush(force);
            else if (chip) chip.DestroyChip();
        }
    }

    public static class SlotGravity
    {
        /// <summary>Fills each empty slot that has gravity with a new chip.</summary>
        public static void Reshading()
        {
            foreach (Slot slot in FieldAssistant.main.slots)
                if (slot.gravity && !slot.block && !slot.chip)
                    slot.SetChip(ContentAssistant.main.GetItem("SimpleChip").GetComponent<Chip>());
        }
    }

    public class Chip : MonoBehaviour
    {
        public eDirectionChip direction;
        public bool matching;
        public bool destroing;
        internal Slot parentSlot;

        public IAnimatable Animation { get { return AnimationFactory.BuildAnimation(gameObject); } }

        public Slot GetParentSlot() { return parentSlot; }

        public void ParentRemove()
        {
            if (parentSlot && parentSlot.chip == this) parentSlot.chip = null;
            parentSlot = null;
        }

        /// <summary>A simple chip leaves its slot and goes; any other runs its own DestroyChipFunction.</summary>
        public void DestroyChip()
        {
            if (destroing) return;
            destroing = true;
            if (GetComponent<SimpleChip>())
            {
                ParentRemove();
                Destroy(gameObject);
            }
            else
                SendMessage("DestroyChipFunction");
        }
    }

    public class SimpleChip : MonoBehaviour
    {
        public SpriteRenderer SpriteRenderer { get { return GetComponent<SpriteRenderer>(); } }
    }

    public interface IAnimatable
    {
        void Play(string clip, bool loop = false, bool restart = false);
        float Length(string clip);
        void Stop();
        void Stop(string clip, bool reset);
    }

    public static class AnimationFactory
    {
        public static IAnimatable BuildAnimation(GameObject target)
        {
            return target.GetComponent<ClipAnimation>() ?? target.AddComponent<ClipAnimation>();
        }
    }

    /// <summary>Remembers the clip playing; no clip has a length, as nothing animates here.</summary>
    public class ClipAnimation : MonoBehaviour, IAnimatable
    {
        public string current;

        public void Play(string clip, bool loop = false, bool restart = false)
        {
            current = clip;
        }

        public float Length(string clip) { return 0f; }

        public void Stop() { current = null; }

        public void Stop(string clip, bool reset)
        {
            if (current == clip) current = null;
        }
    }

    /// <summary>What each colour id does when its chip is collected, set by the goals panel.</summary>
    public class CustomChipActions : MonoBehaviour
    {
        public static CustomChipActions Instance { get; private set; }
        readonly Dictionary<int, System.Func<Chip, float>> actions = new Dictionary<int, System.Func<Chip, float>>();

        void Awake() { Instance = this; }

        public bool HasAction(int id) { return actions.ContainsKey(id); }

        public void AddAction(int id, System.Func<Chip, float> action) { actions[id] = action; }

        public void RemoveAction(int id) { actions.Remove(id); }
    }

    /// <summary>The engine's pieces by name: here the prefabs the host registers.</summary>
    public class ContentAssistant
    {
        public static readonly ContentAssistant main = new ContentAssistant();

        public GameObject GetItem(string name)
        {
            GameObject item = Object.Instantiate(Resources.Load<GameObject>(name));
            item.name = name;
            return item;
        }
    }

    /// <summary>Effects: nothing is drawn here.</summary>
    public class AnimationAssistant
    {
        public static readonly AnimationAssistant main = new AnimationAssistant();

        public void Explode(Vector3 center, int radius, int force) { }
    }

    /// <summary>The engine's sounds: no audio here.</summary>
    public class SoundManager
    {
        public static readonly SoundManager Instance = new SoundManager();
        public readonly Sfx SFX = new Sfx();

        public class Sfx
        {
            public void Play(string group, string clip, bool loop) { }
        }
    }

    /// <summary>A label that pulses when its number rises: nothing is drawn here.</summary>
    public class PulsingObject : MonoBehaviour
    {
        public void Pulse() { }
    }

    /// <summary>The bomb button: shows how many bombs are left; locked, it takes no tap.</summary>
    public class BombButtonController : MonoBehaviour
    {
        [System.NonSerialized]
        public Camera uiCamera;
        public Counter bombCounter = new Counter();
        [SerializeField]
        private Text counterText;

        void Awake()
        {
            counterText.text = bombCounter.ToString();
            bombCounter.onChange += count => counterText.text = count.ToString();
        }

        public void SetLocked(bool locked)
        {
            GetComponent<Button>().interactable = !locked;
        }
    }
}
