using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TinyJSON;


[AttributeUsageAttribute(AttributeTargets.Field)]
class Moddable : Attribute {
    //Use NonSerialized instead if you don't want to dump it.
    public Moddable() {
    }
}
    
/// <summary>
/// Maps component names to types for the JSON dump; a component type must be listed here before it
/// can be dumped.
/// </summary>
public class ComponentProxy {
    //There is no way to get the type from just the component name, so instead we just generate these
    //on the fly and change them if needed
    public static Dictionary<string, Type> componentMapping = new Dictionary<string, Type>()
        {
            { "Destroyable", typeof(Destroyable)},
            { "Airfoil", typeof(Airfoil)},
            { "Description", typeof(Description)},
            { "Weapon", typeof(Weapon)}
        };

    
    public static string TestSerialize(GameObject obj)
    {
        return JSON.Dump(obj, EncodeOptions.PrettyPrint);
    }

    public static string SerializeComponents(GameObject obj)
    {
        Hashtable comps = new Hashtable();

        foreach (KeyValuePair<string, Type> entry in componentMapping)
        {
            string componentName = entry.Key;
            Type componentType = entry.Value;

            // Looks only on this object, not its children, and adds only the components it finds.
            Component comp = obj.GetComponent(componentType);
            if (comp != null)
            {
                // The key is the mapping name, so the JSON keys match componentMapping.
                comps.Add(componentName, comp);
            }
        }

        // The component objects go straight to TinyJSON, so which fields appear depends on its
        // attribute rules.
        return JSON.Dump(comps, EncodeOptions.PrettyPrint);
    }
}
