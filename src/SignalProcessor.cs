using UnityEngine;

/// <summary>
/// The base class for a component which takes a signal input and produces an output.
/// </summary>
[System.Serializable]
public class SignalProcessor
{
    /// <summary>
    /// The base Process passes its input through unchanged, e.g. 0.7 in gives 0.7 out; subclasses
    /// override it.
    /// </summary>
    public SignalProcessor()
    {

    }

    /// <summary>
    /// Processes the specified input and returns the result.
    /// </summary>
    /// <param name="input">The signal input.</param>
    /// <returns>The signal output.</returns>
    public virtual double Process(double input)
    {
        // Return output
        return input;
    }

}
