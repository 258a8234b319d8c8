// The start: does Rhino's part, loading the plug-in and running GeoRef on the picture given.
using Amphion;
using Rhino;
using Rhino.Geometry;

public static class Program
{
    public static int Main(string[] args)
    {
        new AmphionPlugin();
        var doc = RhinoDoc.ActiveDoc = new RhinoDoc();
        var id = doc.Objects.AddPictureFrame(Plane.WorldXY, args[0], false, 1, 1, false, false);
        doc.Objects.Select(id);
        bool ok = RhinoApp.RunScript("GeoRef", false);
        RhinoApp.WriteLine(doc.Objects.FindId(id).Geometry.GetBoundingBox(false).ToString());
        return ok ? 0 : 1;
    }
}
