/*
 * Drives the game through a Session scripted with text commands (key presses, waits, setting UI
 * values, calling handlers by object path), then checks UI text, GameObject state and the save
 * file. Restart checks what a relaunch keeps: flower balance, purchases and the in-use choice. Row
 * turns one shop item into a short label so a whole list's order can be compared in one assert.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    const string Pets = "Canvas/Shop/Pets/ShopItem(Clone)";

    /// <summary>
    /// Builds labels such as "Dog owned" or "Girl owned in-use" from the icon sprite name and the
    /// Owned and InUse children; an item whose Owned child is inactive reads as "buy", and "[i]"
    /// picks the i-th clone under root.
    /// </summary>
    static string Row(Session game, string root, int i) =>
        game.Get<Image>($"{root}[{i}]/Icon").sprite.name + (game.Active($"{root}[{i}]/Owned") ? " owned" : " buy")
        + (game.Active($"{root}[{i}]/InUse") ? " in-use" : "");

    [Fact]
    public void RewardShowsOnBothLabelsFliesAndIsSavedEncrypted()
    {
        Session game = new Session();
        // One G press adds 100 flowers, shown on both the flower button and the shop balance.
        game.Run("key G");
        Assert.Equal("100", game.Text("Canvas/FlowerButton/Count"));
        Assert.Equal("Current: 100", game.Text("Canvas/Shop/Balance"));
        // The flower object appears at (-3, -2, 0) and after 2 seconds is hidden at (6, 4, 0).
        Transform flower = Host.Find("Flower").transform;
        Assert.True(flower.gameObject.activeSelf);
        Assert.Equal("(-3, -2, 0)", flower.position.ToString());
        game.Run("wait 2");
        Assert.False(flower.gameObject.activeSelf);
        Assert.Equal("(6, 4, 0)", flower.position.ToString());
        game.Run("set Canvas/Settings/Language 1");
        Assert.Equal("当前：100", game.Text("Canvas/Shop/Balance"));
        // The key name must not appear in the save file's plain text, so the value is not stored
        // as readable JSON.
        Assert.DoesNotContain("flower", File.ReadAllText(Path.Combine(game.SaveDir, "RewardDate.sav")));

        game = game.Restart();
        Assert.Equal("100", game.Text("Canvas/FlowerButton/Count"));
        game.Run("quit");
        // A hand-written plain JSON file claiming 500 flowers is not accepted: the next session
        // shows 0 and the file no longer exists.
        File.WriteAllText(Path.Combine(game.SaveDir, "RewardDate.sav"), "{\"flower\": 500}");
        game = new Session(game.SaveDir);
        Assert.Equal("0", game.Text("Canvas/FlowerButton/Count"));
        Assert.False(File.Exists(Path.Combine(game.SaveDir, "RewardDate.sav")));
    }

    [Fact]
    public void ListsPutFreeThenOwnedThenTheRest()
    {
        Session game = new Session();
        // Dog starts owned and comes first; unbought items keep their list order.
        Assert.Equal(new[] { "Dog owned", "Cat buy", "Rabbit buy" }, new[] { Row(game, Pets, 0), Row(game, Pets, 1), Row(game, Pets, 2) });
        Assert.Equal("120", game.Text(Pets + "[1]/Price"));
        // Unbought icons are tinted grey.
        Assert.Equal("#808080FF", game.Get<Image>(Pets + "[1]/Icon").color.ToString());
        // Icon sizes differ per item: this pet's icon is tall (40 by 80) while the furniture icon
        // at index 2 is wide (80 by 40).
        Assert.Equal("(40, 80)", game.Get<Image>(Pets + "[2]/Icon").rectTransform.sizeDelta.ToString());
        Assert.Equal("(80, 40)", game.Get<Image>("Canvas/Shop/Furnitures/ShopItem(Clone)[2]/Icon").rectTransform.sizeDelta.ToString());
        Assert.Equal("Girl owned in-use", Row(game, "Canvas/Shop/Characters/ShopItem(Clone)", 0));
        Assert.Equal("Boy buy", Row(game, "Canvas/Shop/Characters/ShopItem(Clone)", 1));

        // 300 flowers buy Rabbit; after the restart the owned Rabbit sorts ahead of the unbought
        // Cat.
        game.Run("key G", "key G", "key G", $"call {Pets}[2] OnClickBuy");
        game = game.Restart();
        Assert.Equal(new[] { "Dog owned", "Rabbit owned", "Cat buy" }, new[] { Row(game, Pets, 0), Row(game, Pets, 1), Row(game, Pets, 2) });
    }

    [Fact]
    public void BuyingTakesThePriceOrRefusesWhenShort()
    {
        Session game = new Session();
        // Three presses give exactly Rabbit's price, leaving 0, and the list re-sorts at once so
        // Rabbit moves to index 1.
        game.Run("key G", "key G", "key G", $"call {Pets}[2] OnClickBuy");
        Assert.Equal("0", game.Text("Canvas/FlowerButton/Count"));
        Assert.Equal("Rabbit owned", Row(game, Pets, 1));
        Assert.Contains("ACH_Buy_Pet", Host.Find("SteamAchievement").GetComponent<SteamAchievement>().unlocked);

        // Index 2 now holds Cat at 120; with 0 flowers the purchase is refused, a message is
        // logged and the balance stays 0.
        game.Run($"call {Pets}[2] OnClickBuy");
        Assert.Contains("Not enough money!", game.Output);
        Assert.Equal("Cat buy", Row(game, Pets, 2));
        Assert.Equal("Current: 0", game.Text("Canvas/Shop/Balance"));

        // 100 flowers minus the Plant's price leave 20, and the furniture achievement unlocks
        // separately from the pet one.
        game.Run("key G", "call Canvas/Shop/Furnitures/ShopItem(Clone)[1] OnClickBuy");
        Assert.Equal("20", game.Text("Canvas/FlowerButton/Count"));
        Assert.Contains("ACH_Buy_Furniture", Host.Find("SteamAchievement").GetComponent<SteamAchievement>().unlocked);
        game = game.Restart();
        Assert.Equal("Plant owned", Row(game, "Canvas/Shop/Furnitures/ShopItem(Clone)", 1));
    }

    [Fact]
    public void UsingMovesTheMarkAmongOwnedRowsAndIsKept()
    {
        Session game = new Session();
        // Using an item that is not owned changes nothing.
        game.Run($"call {Pets}[1] OnClickUse");
        Assert.Equal("Cat buy", Row(game, Pets, 1));
        // 200 flowers cover Cat's 120; Cat stays at index 1 behind Dog and can then be marked in
        // use.
        game.Run("key G", "key G", $"call {Pets}[1] OnClickBuy", $"call {Pets}[1] OnClickUse");
        Assert.Equal("Cat owned in-use", Row(game, Pets, 1));
        // Only one row per list holds the in-use mark: choosing Dog clears it from Cat.
        game.Run($"call {Pets}[0] OnClickUse");
        Assert.Equal(new[] { "Dog owned in-use", "Cat owned" }, new[] { Row(game, Pets, 0), Row(game, Pets, 1) });
        game = game.Restart();
        Assert.Equal(new[] { "Dog owned in-use", "Cat owned" }, new[] { Row(game, Pets, 0), Row(game, Pets, 1) });
    }
}
