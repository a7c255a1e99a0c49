/*
 * Tests the row-scrolling list on a hand-built hierarchy: a Winners root holding a Model at y = 2
 * and a Grid of three rows, each with PName and Gold texts. Each test calls InitView with a JSON
 * list, advances time with Frames, then reads the row texts and positions.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AutoScroTests
{
    private readonly AutoScro scro;
    private readonly Transform grid;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own hierarchy after its
    /// own Frames.Reset call.
    /// </summary>
    public AutoScroTests()
    {
        Frames.Reset();
        var root = new GameObject("Winners");
        new GameObject("Model").transform.SetParent(root.transform);
        root.transform.Find("Model").position = new Vector3(0, 2, 0);
        grid = new GameObject("Grid").transform;
        grid.SetParent(root.transform);
        for (int i = 0; i < 3; i++)
        {
            var row = new GameObject("Row" + i).transform;
            row.SetParent(grid);
            new GameObject("PName").AddComponent<Text>().transform.SetParent(row);
            new GameObject("Gold").AddComponent<Text>().transform.SetParent(row);
        }
        scro = root.AddComponent<AutoScro>();
        // m_grid is private, so reflection points it at the three-row Grid before any InitView
        // call.
        typeof(AutoScro).GetField("m_grid", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scro, grid);
    }

    /// <summary>
    /// Builds a JSON array of n entries named p1 to pn with Gold i * 100; Entries(2) gives
    /// [{"Name":"p1","Gold":100},{"Name":"p2","Gold":200}].
    /// </summary>
    private static string Entries(int n)
    {
        return "[" + string.Join(",", Enumerable.Range(1, n).Select(i => "{\"Name\":\"p" + i + "\",\"Gold\":" + i * 100 + "}")) + "]";
    }

    private string Name(int row)
    {
        return grid.GetChild(row).Find("PName").GetComponent<Text>().text;
    }

    [Fact]
    public void EntriesThatFitFillTheRowsStatically()
    {
        // Two entries fit in three rows, so the unused third row is hidden and nothing moves over
        // 3 s.
        scro.InitView(Entries(2), 3, 50, 1f, 1);
        Assert.Equal("p1", Name(0));
        Assert.Equal("200", grid.GetChild(1).Find("Gold").GetComponent<Text>().text);
        Assert.False(grid.GetChild(2).gameObject.activeSelf);
        Vector3 before = grid.GetChild(0).position;
        Frames.RunFor(3f);
        Assert.Equal(before, grid.GetChild(0).position);
    }

    [Fact]
    public void MoreEntriesThanRowsScrollUpAndRecycleRowsWithQueuedEntries()
    {
        scro.InitView(Entries(5), 2, 50, 1f, 1);
        Assert.Equal(new[] { "p1", "p2", "p3" }, new[] { Name(0), Name(1), Name(2) });
        // Row 0 starts 0.5 below the Model and row 2 1.5 below it, so rows sit 0.5 apart.
        Assert.Equal(2f - 0.5f, grid.GetChild(0).position.y, 3);
        Assert.Equal(2f - 1.5f, grid.GetChild(2).position.y, 3);

        Frames.RunFor(0.5f, 0.05f);
        // Half a second moves row 0 up by 0.25, which is halfway to the next slot.
        Assert.Equal(2f - 0.25f, grid.GetChild(0).position.y, 2);

        Frames.RunFor(0.55f, 0.05f);
        // Once its move ends, row 0 takes the queued entry p4 and drops back near y = 0.5, the
        // bottom slot.
        Assert.Equal("p4", Name(0));
        Assert.InRange(grid.GetChild(0).position.y, 0.5f, 0.6f);
        Frames.RunFor(1f, 0.05f);
        Assert.Equal("p5", Name(1));
    }

    [Fact]
    public void EntriesGoRoundForAsLongAsTheTickerRuns()
    {
        // 5 entries on 3 rows: each row is recycled on the tick its tween ends
        scro.InitView(Entries(5), 3, 50, 1f, 1);
        // The first 5 s let the cycle settle; after that, each 1 s tick must show three different
        // names, and all five names must appear across the ticks.
        Frames.RunFor(5f);
        var shown = new System.Collections.Generic.List<string>();
        for (int tick = 0; tick < 5; tick++)
        {
            Frames.RunFor(1f);
            string[] rows = { Name(0), Name(1), Name(2) };
            Assert.Equal(3, rows.Distinct().Count());
            shown.AddRange(rows);
        }
        Assert.Equal(new[] { "p1", "p2", "p3", "p4", "p5" }, shown.Distinct().OrderBy(n => n));
    }

    [Fact]
    public void OtherPageTypesOnlyShowTheRows()
    {
        // With a last argument of 2, the row is shown but its name text stays empty.
        scro.InitView(Entries(1), 3, 50, 1f, 2);
        Assert.True(grid.GetChild(0).gameObject.activeSelf);
        Assert.Equal("", Name(0));
    }

    [Fact]
    public void ANewListReplacesTheOldOneInTheRows()
    {
        scro.InitView(Entries(5), 3, 50, 1f, 1);
        Frames.RunFor(2.5f);
        scro.InitView("[{\"Name\":\"q1\",\"Gold\":1},{\"Name\":\"q2\",\"Gold\":2},{\"Name\":\"q3\",\"Gold\":3},{\"Name\":\"q4\",\"Gold\":4}]", 3, 50, 1f, 1);
        var shown = new System.Collections.Generic.List<string>();
        for (int tick = 0; tick < 8; tick++)
        {
            Frames.RunFor(1f);
            shown.AddRange(new[] { Name(0), Name(1), Name(2) });
        }
        // Only q names appear across the eight ticks, so no entry from the first list stays
        // queued.
        Assert.Equal(new[] { "q1", "q2", "q3", "q4" }, shown.Distinct().OrderBy(n => n));
    }
}
