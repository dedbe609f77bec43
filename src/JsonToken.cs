/// <summary>
/// Token kinds reported while reading JSON, and internal parser tokens for lexer and grammar rules
/// numbered from 65536, above every char code.
/// </summary>
public enum JsonToken
{
  None,

  ObjectStart,
  PropertyName,
  ObjectEnd,

  ArrayStart,
  ArrayEnd,

  Int,
  Long,
  Double,

  String,

  Boolean,
  Null
}

internal enum ParserToken
{
  // Lexer tokens (see RFC 4627)
  None = 65536,
  Number,
  True,
  False,
  Null,
  CharSeq,

  // Single char
  Char,

  // Parser Rules

  Text,
  Object,
  ObjectPrime,
  Pair,
  PairRest,
  Array,
  ArrayPrime,
  Value,
  ValueRest,
  String,
  End,
  Epsilon
}
