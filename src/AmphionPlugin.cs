/*
 * Registers the plug-in and keeps its most recently constructed instance in a static property.
 */
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.PlugIns;

namespace Amphion;

public class AmphionPlugin : PlugIn
{
    public AmphionPlugin()
    {
        Instance = this;
    }
    
    public static AmphionPlugin Instance { get; private set; }
}
