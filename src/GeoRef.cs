/*
 * Moves a picture surface into map coordinates using the world file (.tfw) stored beside its
 * texture image. The texture's file name yields both the image, read only for its pixel size, and
 * the .tfw path, while the surface's plan bounding box gives its current extent. A chain of
 * transforms maps that extent to pixel coordinates and then through the world file's affine terms.
 */
using System;
using System.IO;
using System.Globalization;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.DocObjects;
using System.Drawing;

namespace Amphion
{
    public class GeoRef : Command
    {
        public GeoRef()
        {
            Instance = this;
        }

        public static GeoRef Instance { get; private set; }

        public override string EnglishName => "GeoRef";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // Prompt user to select a picture
            Rhino.Input.Custom.GetObject go = new Rhino.Input.Custom.GetObject();
            go.SetCommandPrompt("Select picture to georeference");
            go.GeometryFilter = ObjectType.Surface;
            go.EnablePreSelect(true, true);
            go.EnablePostSelect(true);
            // Exactly one surface is taken; pre-selected objects count.
            go.GetMultiple(1, 1);

            if (go.CommandResult() != Result.Success)
                return go.CommandResult();

            var objRef = go.Object(0);
            var rhObj = objRef.Object();

            // Get the picture file path
            string filePath = rhObj.GetMaterial(false)?.GetBitmapTexture()?.FileName;
            // No material or bitmap texture gives a null path here.
            if (string.IsNullOrEmpty(filePath))
            {
                RhinoApp.WriteLine("Could not find image file path.");
                return Result.Failure;
            }

            // Get the .tfw file path (same name as picture but .tfw extension)
            string tfwPath = Path.ChangeExtension(filePath, ".tfw");
            if (!File.Exists(tfwPath))
            {
                RhinoApp.WriteLine($"Could not find .tfw file: {tfwPath}");
                return Result.Failure;
            }

            // Read .tfw file
            var lines = File.ReadAllLines(tfwPath);
            // Extra lines are ignored; a non-numeric line makes Parse throw.
            if (lines.Length < 6)
            {
                RhinoApp.WriteLine("Invalid .tfw file - needs 6 values.");
                return Result.Failure;
            }

            // World files list A, D, B, E, C, F, hence this read order.
            double a = double.Parse(lines[0], CultureInfo.InvariantCulture);
            double d = double.Parse(lines[1], CultureInfo.InvariantCulture);
            double b = double.Parse(lines[2], CultureInfo.InvariantCulture);
            double e = double.Parse(lines[3], CultureInfo.InvariantCulture);
            double c = double.Parse(lines[4], CultureInfo.InvariantCulture);
            double f = double.Parse(lines[5], CultureInfo.InvariantCulture);

            // Get image dimensions
            int pixelWidth;
            int pixelHeight;
            // Disposed at once, releasing the image file.
            using (var img = System.Drawing.Image.FromFile(filePath))
            {
                pixelWidth = img.Width;
                pixelHeight = img.Height;
            }

            // Current geometry dimensions
            var bbox = rhObj.Geometry.GetBoundingBox(false);
            // Example: a 20 × 10 surface with a 1000 × 500 image scales by 50 on both axes,
            // spanning 0–1000 by 0–500 pixel units.
            double geoWidth = bbox.Max.X - bbox.Min.X;
            double geoHeight = bbox.Max.Y - bbox.Min.Y;
            // Guards the divisions in the scale factors.
            if (geoWidth == 0 || geoHeight == 0)
            {
                RhinoApp.WriteLine("Picture has no width or height in plan.");
                return Result.Failure;
            }

            // 1. Move to origin
            var translateToOrigin = Transform.Translation(-bbox.Min.X, -bbox.Min.Y, 0);

            // 2. Scale to match pixel dimensions
            var scaleToPixels = Transform.Scale(Plane.WorldXY, 
                pixelWidth / geoWidth, 
                pixelHeight / geoHeight, 
                1);

            // 3. Shift half a pixel so pixel centres fall on whole numbers (y before the flip below)
            var centerPixels = Transform.Translation(-0.5, 0.5, 0);

            // 4. Flip Y (World file origin is top-left, Rhino is bottom-left)
            var flipY = Transform.Identity;
            // Maps y to pixelHeight - y: with 500 rows, the shifted bottom edge 0.5 lands at 499.5
            // and the top edge 500.5 at -0.5, like the left edge at x -0.5, so the top-left
            // pixel's centre is (0, 0).
            flipY.M11 = -1;
            flipY.M13 = pixelHeight;

            // 5. Apply world file parameters
            var worldFile = Transform.Identity;
            // Gives X = a·x + b·y + c and Y = d·x + e·y + f, leaving Z unchanged.
            worldFile.M00 = a;
            worldFile.M01 = b;
            worldFile.M03 = c;
            worldFile.M10 = d;
            worldFile.M11 = e;
            worldFile.M13 = f;

            // Combine transforms in order
            var finalTransform = worldFile * flipY * centerPixels * scaleToPixels * translateToOrigin;

            // Apply transform
            doc.Objects.Transform(rhObj, finalTransform, true);
            // The product applies rightmost first; the object is replaced by its transformed copy.
            doc.Views.Redraw();

            RhinoApp.WriteLine("Image georeferenced successfully.");
            return Result.Success;
        }
    }
}
