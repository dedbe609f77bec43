/*
 * Delegates that create JSON wrappers or convert values to and from JSON, plus a struct holding a
 * member's info, its type and whether it is a field.
 */
using System;
using System.Reflection;

public delegate IJsonWrapper WrapperFactory ();
internal delegate void ExporterFunc (object obj, JsonWriter writer);
public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

internal delegate object ImporterFunc (object input);
public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

internal struct PropertyMetadata
{
  public MemberInfo Info;
  public bool       IsField;
  public Type       Type;
}
