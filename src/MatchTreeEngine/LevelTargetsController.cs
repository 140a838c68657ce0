/*
 * Fills a fixed set of child slots, each an icon and a label, with the current level's goals from
 * LevelProfile.main.targets. The text in each slot depends on which window shows it. When
 * subscribe is true, each label is tied to a SessionAssistant counter so it updates as the goal
 * progresses. Awake has to run before FillLevelTargets, because it caches each slot's Image and
 * Text. A Color goal takes one slot for each chip colour that has a non-zero count, and those
 * slots also register a CustomChipActions entry that flies collected chips to the slot icon. Score
 * goals get no slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

namespace MatchTreeEngine {
    public class LevelTargetsController : MonoBehaviour {
        /// <summary>
        /// Each goal the level shows needs exactly one entry here, since Single throws on no match
        /// or several. Color uses sprite j for colour j, SugarDrop uses sprite 1, and every other
        /// goal uses sprite 0.
        /// </summary>
        [SerializeField]
        private LevelTargetsController.TargetItem[] targetsInfo;
        private Text[] textTarget;
        private Image[] imageTarget;
        /// <summary>
        /// Instruction texts for the start, finish and show-targets windows. Every goal shown in
        /// those windows needs a key here, or the indexer throws.
        /// </summary>
        private Dictionary<FieldTarget, string> startTexts = new Dictionary<FieldTarget, string>() {
            { FieldTarget.Block, "Уберите с поля Камни" },
            { FieldTarget.SugarDrop, "Проведите рулет вниз" },
            { FieldTarget.Color, "Соберите фишки" },
            { FieldTarget.Branch, "Уберите с поля Доски" },
            { FieldTarget.Weed, "Уберите с поля Зелень" },
            { FieldTarget.CrabChest, "Открой сундук" }
        };
        /// <summary>
        /// Prefixes for the buy-turns window, followed by the remaining count from GetBalanceText.
        /// </summary>
        private Dictionary<FieldTarget, string> progressTexts = new Dictionary<FieldTarget, string>() {
            { FieldTarget.Block, "Камней на поле " },
            { FieldTarget.SugarDrop, "Осталось провести " },
            { FieldTarget.Color, "Осталось собрать " },
            { FieldTarget.Branch, "Досок на поле " },
            { FieldTarget.Weed, "Зелени на поле " },
            { FieldTarget.CrabChest, "Не открыто сундуков " }
        };
        private int maxTargets;

        private void Awake() {
            // Each direct child is one slot. Its Image and Text are the first ones found on or
            // below that child.
            this.maxTargets = this.transform.childCount;
            this.imageTarget = new Image[this.maxTargets];
            this.textTarget = new Text[this.maxTargets];

            for (int i = 0; i < this.maxTargets; i++) {
                this.imageTarget[i] = this.transform.GetChild(i).GetComponentInChildren<Image>();
                this.textTarget[i] = this.transform.GetChild(i).GetComponentInChildren<Text>();
            }
        }

        public void FillLevelTargets(Windows windowID, bool subscribe = false) {
            // These checks only log; the method carries on afterwards.
            if (subscribe && SessionAssistant.main == null) {
                Debug.LogError("SessionAssistant is NULL");
            }

            if(LevelProfile.main == null) {
                Debug.LogError("LevelProfile is NULL");
            }

            // All slots are hidden first, so slots this level doesn't use stay hidden. Each filled
            // slot is switched back on through its icon's parent.
            for (int i = 0; i < this.maxTargets; i++) {
                this.transform.GetChild(i).gameObject.SetActive(false);
            }

            int slotIndex = 0;
            foreach (FieldTarget target in LevelProfile.main.targets) {
                if (target == FieldTarget.Score) {
                    continue;
                }

                // Goals left over when the slots run out are dropped. With 3 slots and goals Color
                // (two colours), Block and Weed, the slots get colour 0, colour 1 and Block, and
                // Weed is not shown.
                if (slotIndex == this.maxTargets) {
                    return;
                }

                TargetItem targetItem = targetsInfo.Single(s => s.target == target);

                if (target == FieldTarget.Color) {
                    // Index j is the chip colour id, used both as the sprite index and as the
                    // counter id.
                    for (int j = 0; j < LevelProfile.main.countOfEachTargetCount.Length; j++) {
                        if (LevelProfile.main.countOfEachTargetCount[j] > 0) {
                            if (slotIndex == this.maxTargets) {
                                return;
                            }

                            this.imageTarget[slotIndex].sprite = targetItem.sprites[j];
                            this.textTarget[slotIndex].text = this.GetTextByWindow(windowID, targetItem.target, j);

                            if (subscribe) {
                                SubscribeChipTarget(this.textTarget[slotIndex], this.imageTarget[slotIndex], target, j);
                            }

                            this.imageTarget[slotIndex].transform.parent.gameObject.SetActive(true);
                            slotIndex++;
                        }
                    }
                }
                else if (target == FieldTarget.SugarDrop) {
                    // Sugar-drop slots use the chip subscription path, so they also register a
                    // fly-to-icon action, under id 9.
                    this.imageTarget[slotIndex].sprite = targetItem.sprites[1];
                    this.textTarget[slotIndex].text = this.GetTextByWindow(windowID, targetItem.target);

                    if (subscribe) {
                        SubscribeChipTarget(this.textTarget[slotIndex], this.imageTarget[slotIndex], target, 9);
                    }
                    this.imageTarget[slotIndex].transform.parent.gameObject.SetActive(true);
                    slotIndex++;
                }
                else {
                    // Every other goal uses counter id 0 and gets no chip animation.
                    this.imageTarget[slotIndex].sprite = targetItem.sprites[0];
                    this.textTarget[slotIndex].text = this.GetTextByWindow(windowID, targetItem.target);

                    if (subscribe) {
                        this.SubscribeBlockTarget(this.textTarget[slotIndex], target);
                    }

                    this.imageTarget[slotIndex].transform.parent.gameObject.SetActive(true);
                    slotIndex++;
                }
            }
        }

        /// <summary>
        /// Any count of zero or more rewrites the label. The new text comes from GetProgressText,
        /// not from the count passed in.
        /// </summary>
        private void SubscribeBlockTarget(Text label, FieldTarget target) {
            var counter = SessionAssistant.main.GetTargetCounter(target, 0);

            counter.onChange += (int count) => {
                if (count > -1) {
                    label.text = GetProgressText(target, 0);
                }
            };
        }

        /// <summary>
        /// A positive count refreshes the label. At zero the label is refreshed once more and the
        /// fly-to-target action for id is removed, so later chips of that colour are no longer
        /// animated. Negative counts are ignored.
        /// </summary>
        private void SubscribeChipTarget(Text label, Image image, FieldTarget target, int id) {
            var counter = SessionAssistant.main.GetTargetCounter(target, id);

            counter.onChange += (int count) => {
                if(count > 0) {
                    label.text = GetProgressText(target, id);
                }
                else if(count == 0) {
                    label.text = GetProgressText(target, id);

                    CustomChipActions.Instance.RemoveAction(id);
                }
            };

            this.SubscribeOnCustomAction(image.transform, id);
        }

        /// <summary>
        /// Moves the chip to sorting layer Foreground at order 100 so it draws above the board.
        /// Over 0.7 s it tweens to the target and halves its scale. Returns that duration.
        /// </summary>
        private float MoveChipToTarget(Chip chip, Transform target) {
            float time = 0.7f;
            var renderer = chip.GetComponent<SimpleChip>().SpriteRenderer;
            renderer.sortingLayerName = "Foreground";
            renderer.sortingOrder = 100;

            chip.transform.DOMove(target.position, time);
            chip.transform.DOScale(Vector3.one * 0.5f, time);

            return time;
        }

        /// <summary>
        /// Only the first action registered for an id is kept; a later slot with the same id does
        /// not replace it.
        /// </summary>
        private void SubscribeOnCustomAction(Transform image, int id) {
            if(CustomChipActions.Instance.HasAction(id)) {
                return;
            }

            CustomChipActions.Instance.AddAction(id, (chip) => {
                return this.MoveChipToTarget(chip, image);
            });
        }

        /// <summary>
        /// Gives the remaining amount for a goal. Only Color uses id; the other goals read fixed
        /// SessionAssistant fields, and any goal not listed gives an empty string.
        /// </summary>
        private string GetBalanceText(FieldTarget target, int id = 0) {
            switch (target) {
                case FieldTarget.Block:
                    return SessionAssistant.main.blockCounter.ToString();
                case FieldTarget.Branch:
                    return SessionAssistant.main.branchCounter.ToString();
                case FieldTarget.Weed:
                    return SessionAssistant.main.weedCounter.ToString();
                case FieldTarget.CrabChest:
                    return SessionAssistant.main.targetChestCount.ToString();
                case FieldTarget.SugarDrop:
                    return SessionAssistant.main.targetSugarCount.ToString();
                case FieldTarget.Color:
                    return SessionAssistant.main.GetTargetCounter(target, id).Value.ToString();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Turns a remaining count into done/total. With start 20 and current 5 this gives "15/20";
        /// with current -3 it gives 23, which is clamped to "20/20".
        /// </summary>
        private string GenerateTargetText(int start, int current) {
            current = start - current;

            if (current > start){
                current = start;
            }

            return current + "/" + start;
        }

        /// <summary>
        /// Block, Branch and Weed show only the remaining count. Color, SugarDrop and CrabChest
        /// show done/total, from the level's start count and the live counter.
        /// </summary>
        private string GetProgressText(FieldTarget target, int id) {
            switch (target) {
                case FieldTarget.Block:
                case FieldTarget.Branch:
                case FieldTarget.Weed:
                    return this.GetBalanceText(target);
                case FieldTarget.Color:
                    return GenerateTargetText(LevelProfile.main.GetStartCountByTarget(target, id), SessionAssistant.main.GetTargetCounter(target, id).Value);
                case FieldTarget.SugarDrop:
                    return GenerateTargetText(LevelProfile.main.GetStartCountByTarget(target, id), SessionAssistant.main.GetTargetCounter(target, id).Value);
                case FieldTarget.CrabChest:
                    return GenerateTargetText(LevelProfile.main.GetStartCountByTarget(target, id), SessionAssistant.main.GetTargetCounter(target, id).Value);
            }

            return string.Empty;
        }

        /// <summary>
        /// Start, finish and show-targets windows show the instruction text. The buy-turns window
        /// shows a prefix plus the remaining count, and the target panel shows progress. Any other
        /// window gets an empty string.
        /// </summary>
        private string GetTextByWindow(Windows windowID, FieldTarget target, int id = 0) {
            string text = string.Empty;

            if (windowID == Windows.window_start_game || windowID == Windows.window_finish_level || windowID == Windows.window_show_targets) {
                text = this.startTexts[target];
            }
            else if (windowID == Windows.window_buy_turns) {
                text = this.progressTexts[target];
                text += this.GetBalanceText(target, id);
            }
            else if (windowID == Windows.view_target_panel) {
                text = this.GetProgressText(target, id);
            }

            return text;
        }

        [System.Serializable]
        public class TargetItem {
            public FieldTarget target;
            public Sprite[] sprites;
        }
    }
}
