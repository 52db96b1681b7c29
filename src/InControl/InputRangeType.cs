using UnityEngine;

namespace InControl {
  // Represents a range analog input control as reported by different platforms.
  //
  // There are two common ranges, {-1, 1} which happens to have a width of 2, and
  // {0, 1} which has a more common sense width of just 1. I needed a way to
  // normalize these into a useful, common form.
  //
  // An InputRange object allows you to specify a range, e.g., { min: -1, max: 1 }
  // and an inverse range { min: 1, max: -1 } and transform a value using one of
  // those ranges to a normalized representation. For example, the raw value 1 in
  // the {-1, 1} range is normalized to 1, where as the raw value 0 in the {-1, 1}
  // range is normalized to 0.5.
  // 
  // The normalized value can then be used with some other InputRange to transform
  // it into a typical value. For example, a normalized value of 0.5 into the 
  // TriggerRange will produce a result of 0.5, but interpreted by TriggerRange
  // as its most comman {0, 1} range and into XBoxControllerRange as a range of
  // {-32768, 32767}, it will produce a result of 16384.
  public enum InputRangeType {
    /// <summary>
    /// None is 0, the value an unset range type reads as.
    /// </summary>
    None,
    /// <summary>
    /// Width 2, so raw -1 normalizes to 0, raw 0 to 0.5, raw 1 to 1.
    /// </summary>
    MinusOneToOne,
    /// <summary>
    /// Width 1, so a raw value already equals its normalized form, e.g. 0.5 stays 0.5.
    /// </summary>
    ZeroToOne,
    ZeroToMinusOne,
    ZeroToNegativeInfinity,
    ZeroToPositiveInfinity,
    Everything,
  }
}
