/*
 * Tests GeoRef: each case writes a 2 by 2 PNG and maybe a world file beside it, places it as a 4
 * by 3 frame, runs the command, then checks its result and the frame's box.
 */
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using Amphion;
using Rhino;
using Rhino.Geometry;
using Xunit;

public class GeoRefTests
{
    private static readonly string[] WorldFile = { "10", "5", "0", "-10", "105.5", "195" };

    static GeoRefTests()
    {
        // Registers the plug-in's commands once for the class, so RunScript finds GeoRef.
        new AmphionPlugin();
    }

    // Places a 2 by 2 picture and its world file as the start does, runs GeoRef and gives the picture's box after.
    private static BoundingBox GeoRef(bool expected, string[] tfw, Plane plane, bool select = true, bool path = true)
    {
        string png = Path.GetTempFileName() + ".png";
        using (var bitmap = new System.Drawing.Bitmap(2, 2))
        {
            bitmap.Save(png, ImageFormat.Png);
        }
        if (tfw != null)
        {
            // The world file shares the picture's base name, with extension .tfw.
            File.WriteAllLines(Path.ChangeExtension(png, ".tfw"), tfw);
        }
        var doc = RhinoDoc.ActiveDoc = new RhinoDoc();
        var id = doc.Objects.AddPictureFrame(plane, path ? png : "", false, 4, 3, false, false);
        var before = doc.Objects.FindId(id).Geometry.GetBoundingBox(false).ToString();
        if (select)
        {
            doc.Objects.Select(id);
        }
        Assert.Equal(expected, RhinoApp.RunScript("GeoRef", false));
        var after = doc.Objects.FindId(id).Geometry.GetBoundingBox(false);
        // On refusal the box must be unchanged, compared as text.
        Assert.True(expected || before == after.ToString());
        return after;
    }

    [Fact]
    public void PlacesPictureWhereWorldFileSays()
    {
        // German culture writes decimals with a comma, so this passes only if parsing and the box
        // text ignore the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Assert.Equal("100.5,177.5,0 - 120.5,207.5,0", GeoRef(true, WorldFile, Plane.WorldXY).ToString());
    }

    [Fact]
    public void RefusesAndLeavesPictureWhereItWas()
    {
        // Refusals: nothing selected, empty texture path, no world file, five-line world file,
        // frame on the WorldZX plane.
        GeoRef(false, WorldFile, Plane.WorldXY, select: false);
        GeoRef(false, WorldFile, Plane.WorldXY, path: false);
        GeoRef(false, null, Plane.WorldXY);
        GeoRef(false, WorldFile.Take(5).ToArray(), Plane.WorldXY);
        GeoRef(false, WorldFile, Plane.WorldZX);
    }
}
