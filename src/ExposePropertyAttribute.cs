/*
 * Marks properties such as IsoTransform's Position, Size and Rotation; carries no data.
 */
using System;

[AttributeUsage (AttributeTargets.Property)]
public class ExposePropertyAttribute : Attribute {
}
