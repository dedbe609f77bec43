/*
 * Lists the kinds a JSON value can take and a wrapper contract over such a value, with typed
 * checks, getters and setters, and output as a JSON string or into a JsonWriter.
 */
using System.Collections;
using System.Collections.Specialized;

public enum JsonType
{
  None,
  Object,
  Array,
  String,
  Int,
  Long,
  Double,
  Boolean
}

/// <summary>
/// One type is both IList and IOrderedDictionary, so it can hold either an array or an object, and
/// IsArray or IsObject tells which.
/// </summary>
public interface IJsonWrapper : IList, IOrderedDictionary
{
  bool IsArray   { get; }
  bool IsBoolean { get; }
  bool IsDouble  { get; }
  bool IsInt     { get; }
  bool IsLong    { get; }
  bool IsObject  { get; }
  bool IsString  { get; }

  bool     GetBoolean ();
  double   GetDouble ();
  int      GetInt ();
  JsonType GetJsonType ();
  long     GetLong ();
  string   GetString ();

  void SetBoolean  (bool val);
  void SetDouble   (double val);
  void SetInt      (int val);
  void SetJsonType (JsonType type);
  void SetLong     (long val);
  void SetString   (string val);

  string ToJson ();
  void   ToJson (JsonWriter writer);
}
