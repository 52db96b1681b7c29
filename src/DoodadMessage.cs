using UnityEngine;

/// <summary>
/// A value sent along the wires between doodads.
/// </summary>
[System.Serializable]
public class DoodadMessage
{

    /// <summary>
    /// Where the message originated.
    /// </summary>
    public Doodad source;

    /// <summary>
    /// The value of this message.
    /// </summary>
    public float value;

    /// <summary>
    /// The name of this message.
    /// </summary>
    public string messageName = "NULL";
}
