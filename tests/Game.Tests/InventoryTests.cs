/*
 * Checks the inventory strip, the tool screen, equipping, the crafting book and the merchant in a
 * game entered with GameTests.InGame, and that their effects survive GameTests.Restart. Tools are
 * added directly through Inventory or PlayerInfo.EquipItem, and the UI is then driven with click,
 * wait and drag commands; the waits let slide animations finish before positions, badges and
 * blockers are checked. The crafting tests reach the book's recipeList through Blank.Get to add
 * recipes that the character and mind filters hide or show.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameTests;

namespace Game.Tests
{
    public class InventoryTests
    {
        /// <summary>
        /// The strip's local position, compared with the hidden position saved at start and with
        /// the InventoryShown marker.
        /// </summary>
        static Vector3 StripPosition() { return Inventory.Instance.transform.localPosition; }

        [Fact]
        public void TheInventoryButtonSlidesTheStripScrollsItAndResetsTheNewToolsBadge()
        {
            using (Run run = GameTests.InGame())
            {
                Vector3 hidden = StripPosition();
                // Five additions of four distinct tools put 4 on the badge, so a repeated spoon
                // counts once.
                foreach (string tool in new[] { "spoon", "spoon", "rope", "knife", "bandage" })
                    Inventory.Instance.AddTool(tool, 1);
                run.Do("wait 2.1");
                Assert.Equal("4", GameTests.Text("InventoryButton/Indicator/Number"));

                // While the strip slides in, the story blocker and panel blocker are up and the
                // button cannot be pressed; after a second the strip rests at InventoryShown and
                // the button works again.
                run.Do("click InventoryButton");
                Assert.True(StoryAnimationBlocker.IsBlocked);
                Assert.True(Shown("PanelBlocker"));
                Assert.False(PanelManager.Instance.InventoryButton.interactable);
                run.Do("wait 1");
                Assert.Equal(GameObject.Find("InventoryShown").transform.localPosition, StripPosition());
                Assert.True(PanelManager.Instance.InventoryButton.interactable);
                // The new-tools badge clears two seconds after the strip has opened.
                run.Do("wait 2");
                Assert.False(Shown("InventoryButton/Indicator"));

                // Four holders: a press scrolls by two of them, half the strip.
                ScrollRect scroll = GameObject.Find("Inventory/ScrollView").GetComponent<ScrollRect>();
                run.Do("click ScrollRight\nwait 1");
                Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 3);
                run.Do("click ScrollLeft\nwait 1");
                Assert.Equal(0f, scroll.horizontalNormalizedPosition, 3);

                // Tapping the blocker slides the strip back to its hidden position and lifts both
                // blockers.
                run.Do("click PanelBlocker\nwait 1");
                Assert.False(StoryAnimationBlocker.IsBlocked);
                Assert.False(Shown("PanelBlocker"));
                Assert.Equal(hidden, StripPosition());
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void ATappedToolShowsItsStatAndApplyingItUsesItUpRaisesTheStatAndClosesTheStrip()
        {
            using (Run run = GameTests.InGame())
            {
                // Energy starts at 50, so tea's +20 can be seen in the result.
                PlayerInfo.Instance.energy = 50;
                Inventory.Instance.AddTool("knife", 1);
                Inventory.Instance.AddTool("tea", 1);
                // A tool that only fights shows its damage, with nothing to apply.
                run.Do("click InventoryButton\nwait 1\nclick organizer/knife/toolAncher/Tool");
                Assert.Equal("+10", GameTests.Text("ToolScreen/damageText"));
                Assert.False(Shown("ToolScreen/selectBttn"));
                run.Do("click ToolScreen\nwait 1\nclick organizer/tea/toolAncher/Tool");
                Assert.Equal(Localization.Instance.GetLocale("ITEM_TEA"), GameTests.Text("ToolScreen/text"));
                Assert.Equal("+20", GameTests.Text("ToolScreen/damageText"));
                Assert.Equal("energy_icon", GameObject.Find("ToolScreen/damageImage").GetComponent<Image>().sprite.name);
                // The tea screen shows its name, +20 with the energy icon, and the inv image.
                Assert.Equal("inv", GameObject.Find("ToolScreen/image").GetComponent<Image>().sprite.name);

                // Applying tea raises energy from 50 to 50 + 20 = 70, uses up the tea, removes its
                // holder and closes both the screen and the blocker.
                run.Do("click ToolScreen/selectBttn\nwait 1");
                Assert.Equal(70, PlayerInfo.Instance.energy);
                Assert.Equal("70", GameTests.Text("EnergyHealthPanel/EnergyText"));
                Assert.False(Inventory.Instance.HasTool("tea"));
                Assert.False(Shown("organizer/tea"));
                Assert.False(Shown("ToolScreen"));
                Assert.False(StoryAnimationBlocker.IsBlocked);
                // After the restart the energy of 70 and the missing tea are read from the save.
                using (Run again = GameTests.Restart(run))
                {
                    Assert.Equal(70, PlayerInfo.Instance.energy);
                    Assert.False(Inventory.Instance.HasTool("tea"));
                }
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void ToolsFollowEquipAndUseAndComeBackFromTheSave()
        {
            using (Run run = GameTests.InGame())
            {
                // Equipping spoon twice and rope once gives two holders and two distinct tools;
                // the spoon holder shows a count of 2, rope sits at position 1, and the organizer
                // is two holders of 152 wide.
                PlayerInfo.Instance.EquipItem("spoon", true, true);
                PlayerInfo.Instance.EquipItem("spoon", true, true);
                PlayerInfo.Instance.EquipItem("rope", true, true);
                Assert.True(Inventory.Instance.HasTools(new List<string> { "spoon", "rope" }));
                Assert.Equal(2, Inventory.Instance.GetHolderCount());
                Assert.Equal(2, Inventory.Instance.GetToolsCount());
                Assert.Equal("2", GameTests.Text("organizer/spoon/bg_text/textField"));
                Assert.Equal(1, Inventory.Instance.GetHolderPosition(Inventory.Instance.FindToolHolder("rope")));
                Assert.Equal(2 * 152f, Inventory.Instance.organizer.sizeDelta.x);

                // Unequipping rope removes its holder after a frame, so both lookups fail.
                PlayerInfo.Instance.EquipItem("rope", false, false, false, false);
                Player.Frame();
                Assert.False(Inventory.Instance.HasTools(new List<string> { "spoon", "rope" }));
                Assert.Null(Inventory.Instance.FindToolHolder("rope"));
                Assert.False(Shown("organizer/rope"));
                // Dropping one of the two spoons keeps the spoon but hides its count text.
                PlayerInfo.Instance.EquipItem("spoon", false, false, false, false);
                Assert.True(Inventory.Instance.HasTool("spoon"));
                Assert.False(Shown("organizer/spoon/bg_text"));
                // Using what is not held changes nothing.
                Inventory.Instance.DestroyTool("rope");
                // The tool count is still 1 after destroying the missing rope.
                Assert.Equal(1, Inventory.Instance.GetToolsCount());

                // After the restart the holders come back in the order the tools were first
                // equipped: spoon, then knife.
                PlayerInfo.Instance.EquipItem("knife", true, true);
                using (Run again = GameTests.Restart(run))
                {
                    Assert.Equal(new[] { "spoon", "knife" }, new[] { Inventory.Instance.organizer.GetChild(0).name, Inventory.Instance.organizer.GetChild(1).name });
                    Assert.Equal(2, Inventory.Instance.GetToolsCount());
                    Assert.Empty(again.Errors);
                }
                Assert.Empty(run.Errors);
            }
        }

        /// <summary>
        /// The crafting panel, reached through PanelManager each time it is needed.
        /// </summary>
        static CraftingPanelController Book()
        {
            return PanelManager.Instance.CraftingPanel;
        }

        static List<Recipe> Recipes()
        {
            // Returns the book's own list, so an Add here changes what the book shows.
            return Blank.Get<List<Recipe>>(Book(), "recipeList");
        }

        [Fact]
        public void TheRecipeBookTicksHeldIngredientsAndItsBadgeCountsUnseenRecipes()
        {
            using (Run run = GameTests.InGame())
            {
                // Spoon and rope complete one recipe, so the crafting badge shows 1.
                Inventory.Instance.AddTool("spoon", 1);
                Inventory.Instance.AddTool("rope", 1);
                run.Do("wait 2.1");
                Assert.Equal("1", GameTests.Text("CraftingButton/Indicator/Number"));

                // The book lists the knife recipe first, with its first ingredient ticked and rope
                // as the second, and no second recipe; the badge clears two seconds after opening.
                run.Do("click CraftingButton");
                Assert.Equal(Localization.Instance.GetLocale("ITEM_KNIFE"), GameTests.Text("Recipe0/nameText"));
                Assert.True(GameObject.Find("Recipe0/Ingridient0").GetComponent<Toggle>().isOn);
                Assert.Equal(Localization.Instance.GetLocale("ITEM_ROPE"), GameTests.Text("Recipe0/Ingridient1/ingridientText"));
                Assert.False(Shown("Recipe1"));
                run.Do("wait 2");
                Assert.False(Shown("CraftingButton/Indicator"));

                // Without the rope the recipe is no longer complete; when it is again it counts as new.
                Inventory.Instance.DestroyTool("rope");
                run.Do("wait 2");
                Inventory.Instance.AddTool("rope", 1);
                // Adding the rope back completes the recipe again and counts it as new once more.
                Assert.Equal(1, Book().GetNewCraftingCount());
                Inventory.Instance.DestroyTool("spoon");
                // Reopening after the spoon is destroyed unticks the first ingredient.
                Book().OpenCraftingWindow();
                Assert.False(GameObject.Find("Recipe0/Ingridient0").GetComponent<Toggle>().isOn);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void TheRecipeBookShowsOnlyTheRecipesOfTheCharacterAndMindAndClampsItsPages()
        {
            using (Run run = GameTests.InGame())
            {
                // Rope needs character 1 and bandage needs mind 5, so for character 0 only the
                // book's own recipe and tea show, both on one page with no arrows.
                Recipes().Add(new Recipe { name = "rope", characterReq = 1, ingridients = { "spoon" } });
                Recipes().Add(new Recipe { name = "bandage", mindReq = 5, ingridients = { "rope" } });
                Recipes().Add(new Recipe { name = "tea", characterReq = 0, ingridients = { "spoon" } });
                run.Do("click CraftingButton");
                Assert.Equal(Localization.Instance.GetLocale("ITEM_TEA"), GameTests.Text("Recipe1/nameText"));
                Assert.False(Shown("ArrowButtonF"));
                Assert.False(Shown("ArrowButtonB"));

                // With mind 5 the bandage recipe appears and, with the rope held, counts as the
                // one new recipe; three recipes now need a second page.
                PlayerInfo.Instance.mind = 5;
                Inventory.Instance.AddTool("rope", 1);
                Assert.Equal(1, Book().GetNewCraftingCount());
                Book().OpenCraftingWindow();
                Assert.True(Shown("ArrowButtonF"));
                // Three forward clicks stop at the last page, where tea is alone and the forward
                // arrow is hidden; going back shows bandage as the page's second recipe.
                run.Do("click ArrowButtonF\nclick ArrowButtonF\nclick ArrowButtonF");
                Assert.Equal(Localization.Instance.GetLocale("ITEM_TEA"), GameTests.Text("Recipe0/nameText"));
                Assert.False(Shown("Recipe1"));
                Assert.False(Shown("ArrowButtonF"));
                run.Do("click ArrowButtonB");
                Assert.Equal(Localization.Instance.GetLocale("ITEM_BANDAGE"), GameTests.Text("Recipe1/nameText"));
                Assert.Empty(run.Errors);
            }
        }

        static void OpenMerchant(Run run)
        {
            // At 760 the merchant action is present with the cart icon, and it is clicked by its
            // object's name.
            GameTests.SetTime(760);
            BaseActionController merchant = PanelManager.Instance.ActionPanel.GetAction("merchant");
            Assert.Equal("cart_icon", merchant.HealthIcon.GetComponent<Image>().sprite.name);
            run.Do("click " + merchant.name);
        }

        [Fact]
        public void TheMerchantSellsForMatchesAndOpensTheShopWhenThereAreTooFewAndTheSaleAndItsTutorialAreOnDisk()
        {
            using (Run run = GameTests.InGame())
            {
                // With 40 soft cash the bandage costs 30, gives +20, and the knife is not for
                // sale.
                GameData.current.cash_soft = 40;
                OpenMerchant(run);
                Assert.Equal("30", GameTests.Text("itemAnchor/bandage/PurchaseButton/PurchaseButtonText"));
                Assert.Equal("+20", GameTests.Text("itemAnchor/bandage/DamageAnchor/damageText"));
                Assert.False(Shown("itemAnchor/knife"));

                // The rope costs more than 40, so buying it opens the match-purchase panel instead
                // and takes neither cash nor gives the rope.
                run.Do("click itemAnchor/rope/PurchaseButton");
                Assert.True(ScreenManager.HasScreen("PurchaseMatchPanel"));
                Assert.False(Inventory.Instance.HasTool("rope"));
                Assert.Equal(40, GameData.current.cash_soft);
                run.Do("click PurchaseMatchPanel\nwait 1");

                // The bandage purchase leaves 40 - 30 = 10, briefly shows the found-tool mark,
                // then places the bandage in the organizer.
                run.Do("click itemAnchor/bandage/PurchaseButton");
                Assert.Equal(10, GameData.current.cash_soft);
                Assert.True(Inventory.Instance.HasTool("bandage"));
                Assert.True(Shown("InventoryButton/FindTool"));
                run.Do("wait 1");
                Assert.False(Shown("InventoryButton/FindTool"));
                Assert.True(Shown("organizer/bandage"));

                // The bailiff entry shows text 931 and opens its own purchase panel rather than
                // adding a tool.
                Assert.Equal(Localization.Instance.GetLocale(931), GameTests.Text("itemAnchor/bailiff/PurchaseButton/PurchaseButtonText"));
                run.Do("click itemAnchor/bailiff/PurchaseButton");
                Assert.True(ScreenManager.HasScreen("BailiffPurchasesPanel"));
                Assert.False(Inventory.Instance.HasTool("bailiff"));
                Assert.Empty(run.Errors);

                // Closing the merchant shows the Tools tutorial; it and the sale are on disk once the taps end.
                run.Do("click BailiffPurchasesPanel\nclick MerchantPanel\nwait 1");
                Assert.True(Shown("Canvas/TutorialScreenTools"));
                // After the restart the 10 cash, the bandage and the Tools tutorial flag are all
                // read from disk.
                using (Run again = GameTests.Restart(run))
                {
                    Assert.Equal(10, GameData.current.cash_soft);
                    Assert.True(Shown("organizer/bandage"));
                    Assert.True(TutorialTests.Flag("TutorialScreenTools"));
                    Assert.Empty(again.Errors);
                }
            }
        }

        [Fact]
        public void ADraggedObjectFollowsThePointer()
        {
            using (Run run = GameTests.InGame())
            {
                // Dragging moves the organizer by exactly the pointer's offset of 30 and -12.
                Vector3 start = Inventory.Instance.organizer.position;
                run.Do("drag organizer 30 -12");
                Assert.Equal(start + new Vector3(30, -12, 0), Inventory.Instance.organizer.position);
                Assert.Empty(run.Errors);
            }
        }
    }
}
