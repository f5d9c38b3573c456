/*
 * Loads the scene, lets one second pass and checks that the Start methods built the shop,
 * calendar, play list, libraries and dated record title without logging an exception.
 */
using Xunit;

public class SceneTests
{
    [Fact]
    public void SceneLoadsAndEveryStartHasDoneItsWork()
    {
        Session game = new Session();
        string shown = game.Run("wait 1", "show");

        Assert.DoesNotContain("[Exception]", game.Output);
        Assert.Contains("Canvas/Shop", game.Run("call Canvas/Shop SetActive true", "show Canvas/Shop"));
        Assert.Equal(3, Host.Find("Canvas/Shop/Pets").transform.childCount);
        Assert.Equal(42, Host.Find("Canvas/Record/Calendar").transform.childCount - 2);
        Assert.Contains("Canvas/Player/PlayList/Row(Clone)[3]/Name  text=\"Waves\"", shown);
        Assert.Contains("Canvas/Library/Libraries/LibraryItem(Clone)[1]/Name  text=\"Nature\"", shown);
        // The title ends with today's month and day.
        Assert.Contains("Canvas/Record/Title  text=\"Day record(" + System.DateTime.Today.ToString("MM.dd") + ")\"", shown);
    }
}
