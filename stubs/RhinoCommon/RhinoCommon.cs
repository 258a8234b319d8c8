// A plain stand-in for the part of RhinoCommon that the plug-in and its start call, since Rhino
// cannot run here. Geometry, materials and textures come from the Rhino3dm package.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.PlugIns;

namespace Rhino
{
    public static class RhinoApp
    {
        public static void WriteLine(string message) => Console.WriteLine(message);

        public static bool RunScript(string script, bool echo) =>
            PlugIn.Commands.First(c => c.EnglishName == script).RunCommand(RhinoDoc.ActiveDoc, RunMode.Scripted) == Result.Success;
    }

    public class RhinoDoc
    {
        public static RhinoDoc ActiveDoc { get; set; }

        public ObjectTable Objects { get; } = new ObjectTable();

        public ViewTable Views { get; } = new ViewTable();
    }

    public class ObjectTable
    {
        internal readonly List<RhinoObject> Items = new List<RhinoObject>();

        // As Rhino's Picture command: a width by height rectangle on the plane, textured with the picture.
        public Guid AddPictureFrame(Plane plane, string texturePath, bool asMesh, double width, double height, bool selfIllumination, bool embedBitmap)
        {
            var material = new Material();
            material.SetBitmapTexture(texturePath);
            var surface = new PlaneSurface(plane, new Interval(0, width), new Interval(0, height));
            Items.Add(new RhinoObject { Geometry = surface.ToNurbsSurface(), Material = material });
            return Items.Last().Id;
        }

        public RhinoObject FindId(Guid id) => Items.First(o => o.Id == id);

        public void Select(Guid id) => FindId(id).IsSelected = true;

        public void Transform(RhinoObject rhObj, Transform xform, bool deleteOriginal) => rhObj.Geometry.Transform(xform);
    }

    public class ViewTable
    {
        public void Redraw()
        {
        }
    }
}

namespace Rhino.PlugIns
{
    public abstract class PlugIn
    {
        internal static readonly List<Command> Commands = new List<Command>();

        // As Rhino does when it loads a plug-in: one object of each command class in its assembly.
        protected PlugIn()
        {
            foreach (var type in GetType().Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Command))))
            {
                Commands.Add((Command)Activator.CreateInstance(type));
            }
        }
    }
}

namespace Rhino.Commands
{
    public enum Result
    {
        Success,
        Cancel,
        Failure
    }

    public enum RunMode
    {
        Scripted
    }

    public abstract class Command
    {
        public abstract string EnglishName { get; }

        protected internal abstract Result RunCommand(RhinoDoc doc, RunMode mode);
    }
}

namespace Rhino.DocObjects
{
    public class RhinoObject
    {
        internal Material Material;
        internal bool IsSelected;

        public Guid Id { get; } = Guid.NewGuid();

        public GeometryBase Geometry { get; internal set; }

        public Material GetMaterial(bool frontMaterial) => Material;
    }

    public class ObjRef
    {
        internal RhinoObject RhObj;

        public RhinoObject Object() => RhObj;
    }
}

namespace Rhino.Input.Custom
{
    // There is no viewport to pick in: the objects already selected in the active document are taken.
    public class GetObject
    {
        private List<RhinoObject> objects;
        private Result result;

        public ObjectType GeometryFilter { get; set; }

        public void SetCommandPrompt(string prompt) => RhinoApp.WriteLine(prompt);

        public void EnablePreSelect(bool enable, bool ignoreUnacceptablePreselectedObjects)
        {
        }

        public void EnablePostSelect(bool enable)
        {
        }

        public void GetMultiple(int minimumNumber, int maximumNumber)
        {
            objects = RhinoDoc.ActiveDoc.Objects.Items.Where(o => o.IsSelected && (o.Geometry.ObjectType & GeometryFilter) != 0).ToList();
            result = objects.Count >= minimumNumber && objects.Count <= maximumNumber ? Result.Success : Result.Cancel;
        }

        public Result CommandResult() => result;

        public ObjRef Object(int index) => new ObjRef { RhObj = objects[index] };
    }
}
