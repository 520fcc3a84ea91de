// The rules the editing jobs rest on: opening overlaps, grid snapping, area geometry, winding, item paging and search, staircases.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test except the winding one starts the fullApp build through Harness before it touches
/// player objects.
/// </summary>
public class GeometryRuleTests
{
    /// <summary>
    /// Builds a bare object at height 0 to serve as a wall end, so each wall's end positions come
    /// from these transforms.
    /// </summary>
    static GameObject Corner(float x, float z)
    {
        GameObject c = new GameObject("corner");
        c.transform.position = new Vector3(x, 0, z);
        return c;
    }

    /// <summary>
    /// Each call makes two fresh corner objects, and the fixed 2.5 m height is the top that the
    /// bounds test expects.
    /// </summary>
    static WallDef Wall(float x0, float z0, float x1, float z1)
    {
        return new WallDef { connectorA = Corner(x0, z0), connectorB = Corner(x1, z1), myWallHeight = 2.5f };
    }

    [Fact]
    public void WallDef_CheckForOverlaps_GapsEndsAndHeights()
    {
        Harness.Start("fullApp");
        // The wall runs 4 m along x, and the existing door spans x 2 to 3 and y 0 to 2.
        WallDef w = Wall(0, 0, 4, 0);
        w.openings.Add(new WallOpening { offsetX = 2, width = 1, offsetY = 0, height = 2 });
        Assert.True(w.CheckForOverlaps(new WallOpening { offsetX = 1, width = 1, height = 2 }));      // 2.02 reaches the door
        // Ending at 1.9, this one stays clear of the door, so any gap the check demands is more
        // than 0 and at most 0.1 m.
        Assert.False(w.CheckForOverlaps(new WallOpening { offsetX = 0.9f, width = 1, height = 2 }));
        // It spans 3 to 4 and ends exactly at the wall's 4 m length, so reaching the end itself is
        // allowed.
        Assert.False(w.CheckForOverlaps(new WallOpening { offsetX = 3, width = 1, height = 2 }));     // touching on its left
        // 3.5 + 1 = 4.5, which is past the 4 m wall.
        Assert.True(w.CheckForOverlaps(new WallOpening { offsetX = 3.5f, width = 1, height = 1 }));   // past the end
        Assert.True(w.CheckForOverlaps(new WallOpening { offsetX = -0.1f, width = 1, height = 1 }));  // before the start
        // It spans y 2.1 to 2.4, so it is clear of the door's 2 m top and still under the 2.5 m
        // wall.
        Assert.False(w.CheckForOverlaps(new WallOpening { offsetX = 2, width = 1, offsetY = 2.1f, height = 0.3f })); // above it
        // The length comes from pointA and pointB, here 2 m along -z.
        WallDef free = new WallDef { pointA = new Vector3(0, 0, 0), pointB = new Vector3(0, 0, -2) };   // free-draw: ends without corners
        // 1.5 + 1 = 2.5, which is past the 2 m free wall, while 0.5 to 1.5 below fits.
        Assert.True(free.CheckForOverlaps(new WallOpening { offsetX = 1.5f, width = 1, height = 1 }));
        Assert.False(free.CheckForOverlaps(new WallOpening { offsetX = 0.5f, width = 1, height = 1 }));
    }

    [Fact]
    public void GridController_GridSnap_RoundsXZKeepsHeight()
    {
        Harness.Start("fullApp");
        // With the default snapValue the step is 0.1: 1.234 becomes 1.2, -2.345 becomes -2.3, and
        // y is not touched.
        Vector3 p = GridController.GridSnap(new Vector3(1.234f, 0.777f, -2.345f));
        Assert.Equal(1.2f, p.x, 4);
        Assert.Equal(0.777f, p.y, 4);
        Assert.Equal(-2.3f, p.z, 4);
        // With snapValue 2 the step is 0.5: 1.3 / 0.5 = 2.6 rounds to 3, giving 1.5.
        InputController.instance.snapValue = 2;
        Assert.Equal(1.5f, GridController.GridSnap(new Vector3(1.3f, 0, 0)).x, 4);
        // 1.25 / 0.5 = 2.5 rounds to the even 2, giving 1.0, while 1.75 / 0.5 = 3.5 rounds to 4,
        // giving 2.0.
        Assert.Equal(1.0f, GridController.GridSnap(new Vector3(1.25f, 0, 0)).x, 4);   // halves to even
        Assert.Equal(2.0f, GridController.GridSnap(new Vector3(1.75f, 0, 0)).x, 4);
    }

    [Fact]
    public void AreaDef_StairPointsBoundsAndCentres()
    {
        Harness.Start("fullApp");
        // The area is a 2 by 4 rectangle with x from 2 to 4 and z from -2 to -6.
        AreaDef a = new AreaDef();
        a.walls.Add(Wall(2, -2, 4, -2));
        a.walls.Add(Wall(4, -2, 4, -6));
        a.walls.Add(Wall(4, -6, 2, -6));
        a.walls.Add(Wall(2, -6, 2, -2));
        a.numStairs = 4;
        // The left rail runs from (2, -2) to (2, -6) and the right rail from (4, -2) to (4, -6).
        a.leftStairStartConnector = a.walls[3].connectorB;
        a.leftStairEndConnector = a.walls[3].connectorA;
        a.rightStairStartConnector = a.walls[0].connectorB;
        a.rightStairEndConnector = a.walls[1].connectorB;
        a.CalculateStairPoints();
        // Four stairs give five points per side, 1 m apart along the 4 m side, stored as (x, z).
        Assert.Equal(5, a.leftPoints.Count);
        Assert.Equal(new Vector2(2, -2), a.leftPoints[0]);
        Assert.Equal(new Vector2(2, -3), a.leftPoints[1]);
        Assert.Equal(new Vector2(4, -6), a.rightPoints[4]);

        Vector3 c;
        // The centre is the midpoint of the corners, and CenterLabel puts the label at its x and
        // z.
        a.CalculateCenter(out c);
        Assert.Equal(new Vector3(3, 0, -4), c);
        Assert.Equal(c, a.areaCenter);
        a.CenterLabel();
        Assert.Equal(3f, a.textX);
        Assert.Equal(-4f, a.textZ);

        // Heights go from 0 to the 2.5 m wall height.
        Bounds b = a.CalculateBounds();                                     // the corners only, not the origin
        Assert.Equal(new Vector3(2, 0, -6), b.min);
        Assert.Equal(new Vector3(4, 2.5f, -2), b.max);
        // This leaves only wall 3, on x = 2, with both corners, so only its span remains in the
        // bounds.
        for (int i = 0; i < 3; i++)
            a.walls[i].connectorB = null;
        Assert.Equal(new Vector3(2, 2.5f, -2), a.CalculateBounds().max);   // walls without their corner are left out
    }

    [Fact]
    public void Util_IsClockwise_YUpWinding()
    {
        // With y up, this path goes up, then right, then down, which is clockwise.
        List<Vector2> square = new List<Vector2> { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
        Assert.True(Util.IsClockwise(square));
        square.Reverse();
        Assert.False(Util.IsClockwise(square));
        Assert.False(Util.IsClockwise(new List<Vector2>()));
        // This also goes up, then down to the right, so it is clockwise.
        Assert.True(Util.IsClockwise(new[] { new Vector2(5, 5), new Vector2(6, 8), new Vector2(7, 5) }));
    }

    /// <summary>
    /// Collects one button name per shown item; in these tests the names read back as the items'
    /// list positions.
    /// </summary>
    static string[] Shown(ItemDatabase db)
    {
        return db.gridLayout.GetComponentsInChildren<Button>().Select(b => b.name).ToArray();
    }

    static ItemDetails[] Items(int n)
    {
        // Every ninth index is a Table, so 45 items hold the five Tables 0, 9, 18, 27 and 36.
        return Enumerable.Range(0, n).Select(i => new ItemDetails { name = (i % 9 == 0 ? "Table " : "Chair ") + i }).ToArray();
    }

    [Fact]
    public void ItemDatabase_PagesOfTwentyAndSearch()
    {
        Harness.Start("fullApp");
        ItemDatabase db = Harness.Find<ItemDatabase>();
        // 45 items on pages of 20 make pages of 20, 20 and 5; currentPage counts from 0 and
        // pageNumber from 1.
        db.furnishings = Items(45);
        Harness.Run("ItemDatabase ShowFurniture");
        Assert.Equal(20, Shown(db).Length);
        Harness.Run("ItemDatabase NextPage", "ItemDatabase NextPage");
        Assert.Equal(new[] { "40", "41", "42", "43", "44" }, Shown(db));
        Assert.Equal("3", db.pageNumber.text);
        Harness.Run("ItemDatabase NextPage");                              // clamps at the last page
        Assert.Equal(2, db.currentPage);
        Harness.Run("ItemDatabase PrevPage");
        Assert.Equal("20", Shown(db)[0]);
        // Search resets to page 0.
        Harness.Run("ItemDatabase Search TABLE");                          // case-insensitive, back to page 1
        Assert.Equal(0, db.currentPage);
        Assert.Equal(new[] { "Table 0", "Table 9", "Table 18", "Table 27", "Table 36" },
            db.gridLayout.GetComponentsInChildren<Text>().Select(t => t.text).ToArray());
        Harness.Run("ItemDatabase Search nothing");
        Assert.Empty(Shown(db));

        // The last page is index 1 and starts at item 20, with no empty third page.
        db.furnishings = Items(40);                                        // exactly 40: two pages
        Harness.Run("ItemDatabase ShowFurniture", "ItemDatabase LastPage");
        Assert.Equal(1, db.currentPage);
        Assert.Equal("20", Shown(db)[0]);
        Harness.Run("ItemDatabase FirstPage");
        Assert.Equal("0", Shown(db)[0]);
        // ShowFlooring shows the two entries from the start of its list, whatever page the
        // furniture list was on.
        Harness.Run("ItemDatabase LastPage", "ItemDatabase ShowFlooring");  // another list starts on page 1
        Assert.Equal(new[] { "0", "1" }, Shown(db));
        // Besides the allowedOnModel value that was set, the copy also reports allowedOnFloor true
        // and allowedOnWall false.
        ItemDetails copy = new ItemDetails { allowedOnModel = true }.Clone();
        Assert.True(copy.allowedOnFloor && !copy.allowedOnWall && copy.allowedOnModel);
    }

    [Fact]
    public void Stairs_CreateStairCase_StepCountsAndHeights()
    {
        Harness.Start("fullApp");
        AreaDef rm = new AreaDef();
        // The rails are 1 m apart and have five points each along -z, which gives four steps.
        Vector2[] left = Enumerable.Range(0, 5).Select(i => new Vector2(0, -i)).ToArray();
        Vector2[] right = Enumerable.Range(0, 5).Select(i => new Vector2(1, -i)).ToArray();
        Material riser = new Material(Shader.Find("Standard")), tread = new Material(Shader.Find("Standard"));
        GameObject st = Stairs.CreateStairCase(left, right, true, 0.1f, 0.2f, 0.04f, riser, tread, new Vector3(0, 2.8f, 0), rm);
        Assert.Equal(new Vector3(0, 2.8f, 0), st.transform.position);
        Renderer[] parts = st.GetComponentsInChildren<Renderer>();
        // four treads, four risers, three wedges under them, three hidden ramps
        Assert.Equal(14, parts.Length);
        Renderer[] treads = parts.Where(r => r.sharedMaterial == tread).ToArray();
        Assert.Equal(4, treads.Length);
        // The bounds are local, so the 2.8 offset does not enter: the tops rise 0.2 per step from
        // 0.3 to 0.9.
        Assert.Equal(new[] { 0.3f, 0.5f, 0.7f, 0.9f }, treads.Select(r => Mathf.Round(r.GetComponent<MeshFilter>().mesh.bounds.max.y * 100) / 100).ToArray());
        Assert.Equal(3, parts.Count(r => !r.enabled));
        // A triangle whose UVs meet in a point (a box's upright face) adds no tangent to a shared corner.
        Mesh m = new Mesh();
        m.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(-1, 0, 0) };
        m.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, 0) };
        // The first triangle maps u along +x, while the second has two corners sharing UV (0, 0).
        m.triangles = new[] { 0, 2, 1, 0, 3, 2 };
        m.RecalculateNormals();
        TangentSolver.Solve(m);
        Assert.Equal(1f, m.tangents[0].x);

        // The false flag with a zero start leaves seven renderers instead of fourteen.
        GameObject flat = Stairs.CreateStairCase(left, right, false, 0, 0.2f, 0.04f, riser, tread, Vector3.zero, rm);
        Assert.Equal(7, flat.GetComponentsInChildren<Renderer>().Length);
        // A single left point yields no steps, so nothing renders.
        Assert.Empty(Stairs.CreateStairCase(left.Take(1).ToArray(), right, true, 0, 0.2f, 0.04f, riser, tread, Vector3.zero, rm).GetComponentsInChildren<Renderer>());
    }
}
