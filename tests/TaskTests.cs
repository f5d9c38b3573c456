/*
 * Tests the task editor, what happens when a focus or rest period ends, and the record calendar
 * and table, using the same scripted Session. Day records are read and written directly with ES3
 * at the path TimeManager.GetRecordFilePath gives, as two parallel lists of task names and
 * seconds. Record seeds such a day, Rows reads the shown table back as "name value" strings, and
 * Alerts counts alert sounds in the session log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class TaskTests
{
    const string Editor = "Canvas/TaskUI/TaskEditor";

    /// <summary>
    /// Counts every "SoundManager plays Alert" line in the session's collected output, so the count
    /// grows across waits.
    /// </summary>
    static int Alerts(Session game) => Regex.Matches(game.Output, "SoundManager plays Alert").Count;

    [Fact]
    public void EditorSetsLengthsDateAndTimeAndSubmitStartsTheTimer()
    {
        Session game = new Session();
        // Date and time default to now, formatted with the current culture's short patterns.
        Assert.Equal(DateTime.Now.ToShortDateString(), game.Text(Editor + "/Date"));
        Assert.Equal(DateTime.Now.ToShortTimeString(), game.Text(Editor + "/Time"));
        // Each button moves a length by one minute, so 26 and 9 mean defaults of 25 and 10.
        game.Run($"call {Editor} AddFocusMimute", $"call {Editor} SubRestMimute");
        Assert.Equal("26", game.Get<UnityEngine.UI.InputField>(Editor + "/FocusLength").text);
        Assert.Equal("9", game.Get<UnityEngine.UI.InputField>(Editor + "/RestLength").text);
        // Lengths do not go below 1: subtracting from 1 stays 1, and adding to the unparsable "x"
        // also gives 1.
        game.Run($"set {Editor}/FocusLength 1", $"call {Editor} SubFocusMimute", $"set {Editor}/RestLength x", $"call {Editor} AddRestMimute");
        Assert.Equal("1", game.Get<UnityEngine.UI.InputField>(Editor + "/FocusLength").text);
        Assert.Equal("1", game.Get<UnityEngine.UI.InputField>(Editor + "/RestLength").text);

        // A picked date and time are applied; the cancelled pickers on the next line leave them
        // unchanged.
        game.Run($"call {Editor} ShowDatePider", "pick 2030-05-06", $"call {Editor} ShowTimePiker", "pick 07:45");
        game.Run($"call {Editor} ShowDatePider", "cancel", $"call {Editor} ShowTimePiker", "cancel");
        Assert.Equal(new DateTime(2030, 5, 6).ToShortDateString(), game.Text(Editor + "/Date"));
        Assert.Equal("07:45", game.Text(Editor + "/Time"));

        // Submitting hides the editor and starts the 1-minute focus countdown, which shows 00:59
        // after one second.
        game.Run($"call {Editor} OnClickSubmit", "wait 1");
        Assert.False(game.Active(Editor));
        Assert.Equal("00:59", game.Text("Canvas/Timer"));
        // While focus is running, Show true does not reopen the editor.
        game.Run($"call {Editor} Show true");
        Assert.False(game.Active(Editor));
    }

    [Fact]
    public void FocusEndRecordsPausesMusicAndAlertsAsTheTogglesSay()
    {
        Session game = new Session();
        // A 1-minute focus named "Deep work"; after 59 seconds the music is still playing.
        game.Run($"set {Editor}/FocusLength 1", $"set {Editor}/RestLength 1", $"set {Editor}/TaskName Deep work", $"call {Editor} OnClickSubmit", "wait 59");
        Assert.Equal("00:01", game.Text("Canvas/Timer"));
        Assert.True(Host.Find("Canvas/Player").GetComponent<AudioSource>().isPlaying);
        // At 60 seconds focus ends: the task and 60 seconds are appended to today's record, music
        // pauses and one alert plays.
        game.Run("wait 1");
        string file = TimeManager.instance.GetRecordFilePath(DateTime.Today);
        Assert.Equal(new List<string> { "Deep work" }, ES3.Load<List<string>>("focusContents", file));
        Assert.Equal(new List<float> { 60 }, ES3.Load<List<float>>("focusTimes", file));
        Assert.False(Host.Find("Canvas/Player").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, Alerts(game));
        // Once focus has ended the editor can be reopened, and the 1-minute rest ends with a
        // second alert at 00:00.
        game.Run($"call {Editor} Show true");
        Assert.True(game.Active(Editor));
        game.Run("wait 60");
        Assert.Equal(2, Alerts(game));
        Assert.Equal("00:00", game.Text("Canvas/Timer"));

        // With all three toggles off, a whole 1+1 minute cycle (121 seconds) leaves music playing
        // and adds no alert, but focus is still recorded.
        game.Run("call Canvas/Player Play", $"set {Editor}/PauseMusicOnFocusEnd false", $"set {Editor}/FocusEndAlert false",
            $"set {Editor}/RestEndAlert false", $"call {Editor} OnClickSubmit", "wait 121");
        Assert.True(Host.Find("Canvas/Player").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(2, Alerts(game));
        Assert.Equal(2, ES3.Load<List<float>>("focusTimes", file).Count);

        // An unparsable focus length still submits: focus ends almost at once and a 0-second entry
        // is appended.
        game.Run($"call {Editor} Show true", $"set {Editor}/FocusLength x", $"call {Editor} OnClickSubmit", "wait 0.1");
        Assert.False(game.Active(Editor));
        Assert.Equal(new List<float> { 60, 60, 0 }, ES3.Load<List<float>>("focusTimes", file));
    }

    /// <summary>
    /// Starts at child 1, so child 0 of Rows is left out; each row joins its first two Text
    /// children with a space.
    /// </summary>
    static string[] Rows() => Enumerable.Range(1, Host.Find("Canvas/Record/Rows").transform.childCount - 1)
        .Select(i => Host.Find("Canvas/Record/Rows").transform.GetChild(i)).Select(r => r.GetChild(0).GetComponent<UnityEngine.UI.Text>().text + " " + r.GetChild(1).GetComponent<UnityEngine.UI.Text>().text).ToArray();

    /// <summary>
    /// Writes both parallel lists to that day's file, replacing whatever was recorded there.
    /// </summary>
    static void Record(DateTime day, string[] tasks, float[] seconds)
    {
        ES3.Save("focusContents", tasks.ToList(), TimeManager.instance.GetRecordFilePath(day));
        ES3.Save("focusTimes", seconds.ToList(), TimeManager.instance.GetRecordFilePath(day));
    }

    [Fact]
    public void CalendarMarksTodaySelectionAndRecordedDays()
    {
        Session game = new Session();
        game.Run("wait 0.1");
        string cell = "Canvas/Record/Calendar/Day(Clone)";
        // Searches all 42 calendar cells for the one whose Today marker is active.
        int today = Enumerable.Range(0, 42).First(i => game.Active($"{cell}[{i}]/Today"));
        Assert.Equal(DateTime.Today.Day.ToString(), game.Text($"{cell}[{today}]/Number"));
        Assert.True(game.Active($"{cell}[{today}]/Selected"));

        Record(new DateTime(2024, 2, 12), new[] { "A" }, new[] { 60f });
        // February 2024 starts on a Thursday and cell 0 shows 29, so the grid starts on Monday 29
        // January and 12 February falls in cell 14 (29, 30, 31, then 1 to 11).
        game.Run("set Canvas/Record/Calendar 2024-02-12");
        Assert.Equal("29", game.Text($"{cell}[0]/Number"));
        Assert.Equal(new[] { 14 }, Enumerable.Range(0, 42).Where(i => game.Active($"{cell}[{i}]/Sign")));
        Assert.Equal(new[] { 14 }, Enumerable.Range(0, 42).Where(i => game.Active($"{cell}[{i}]/Selected")));
        // 60 seconds show as "1 Minutes".
        Assert.Equal(new[] { "A 1 Minutes" }, Rows());
        // Cell 0 (29 January) and cell 5 (3 February) are black, while cell 33 (2 March) is grey.
        Assert.Equal("#000000FF", game.Get<UnityEngine.UI.Text>($"{cell}[0]/Number").color.ToString());
        Assert.Equal("#808080FF", game.Get<UnityEngine.UI.Text>($"{cell}[33]/Number").color.ToString());
        Assert.Equal("#000000FF", game.Get<UnityEngine.UI.Text>($"{cell}[5]/Number").color.ToString());
    }

    [Fact]
    public void RecordsSumPerTaskOverTheDayWeekAndMonth()
    {
        Session game = new Session();
        Record(new DateTime(2024, 2, 12), new[] { "A", "B", "A" }, new[] { 60f, 30f, 120f });
        Record(new DateTime(2024, 2, 18), new[] { "A" }, new[] { 600f });
        Record(new DateTime(2024, 2, 19), new[] { "C" }, new[] { 90f });
        Record(new DateTime(2024, 2, 29), new[] { "B" }, new[] { 150f });
        game.Run("set Canvas/Record/Calendar 2024-02-12");
        // On 12 February, A's 60 + 120 = 180 seconds give 3 minutes and B's 30 seconds give 0.
        Assert.Equal(new[] { "A 3 Minutes", "B 0 Minutes" }, Rows());
        Assert.Equal("Day record(02.12)", game.Text("Canvas/Record/Title"));
        // Record type 1 shows the week from Monday 12 to Sunday 18 February: A has 180 + 600 = 780
        // seconds, 13 minutes.
        game.Run("set Canvas/Record/Calendar 2024-02-18", "call Canvas/Record SetRecordType 1");
        Assert.Equal(new[] { "A 13 Minutes", "B 0 Minutes" }, Rows());
        Assert.Equal("Week records(02.12~02.18)", game.Text("Canvas/Record/Title"));
        game.Run("call Canvas/Record SetRecordType 2");
        // Over the month B totals 180 seconds (3 minutes) while C's 90 seconds show as 2, so 1.5
        // minutes rounds up where B's 0.5 on the 12th rounded down, which matches
        // round-half-to-even.
        Assert.Equal(new[] { "A 13 Minutes", "B 3 Minutes", "C 2 Minutes" }, Rows());
        Assert.Equal("Month records(02.01~02.29)", game.Text("Canvas/Record/Title"));
        Assert.False(game.Active("Canvas/Record/Empty"));
        game.Run("set Canvas/Settings/Language 1");
        Assert.Equal("月记录(02.01~02.29)", game.Text("Canvas/Record/Title"));
        Assert.Equal("13 分钟", Host.Find("Canvas/Record/Rows").transform.GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Text>().text);

        // A day with no record file gives no rows and shows the Empty placeholder.
        game.Run("set Canvas/Record/Calendar 2024-03-05");
        Assert.Empty(Rows());
        Assert.True(game.Active("Canvas/Record/Empty"));
    }
}
