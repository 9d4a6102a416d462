/*
 * Marks a field that is filled in by code rather than read from data, so it is left out when the
 * object is written out. Nothing reads the mark yet.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class HideInOutputAttribute : Attribute
{
}
