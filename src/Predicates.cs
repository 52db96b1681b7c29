/*
 * Declares Predicate, a parameterless delegate that returns a boolean condition result.
 */
using UnityEngine;

public delegate bool Predicate();
