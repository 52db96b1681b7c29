using UnityEngine;

/// <summary>
/// Emits on and off values, flipping on each positive input.
/// </summary>
public class SignalProcessorToggle : SignalProcessor
{
    /// <summary>
    /// Persists between calls; zero or negative inputs leave it unchanged, so inputs 1, 0, 1 output
    /// 1, 1, 0.
    /// </summary>
    public bool toggled = false;

    public SignalProcessorToggle()
    {

    }

    /// <summary>
    /// Processes the specified input and returns the result.
    /// </summary>
    /// <param name="input">The signal input.</param>
    /// <returns>The signal output.</returns>
    public override double Process(double input)
    {

        // Toggle if positive
        if (input > 0)
            toggled = !toggled;

        // Return
        if (toggled)
        {
            return 1d;
        }
        else
        {
            return 0d;
        }
    }
}
