/*
 * Parses an enum value by name, returning the type's default value for names that aren't
 * recognised.
 */
using System;

public static class ParseEnum<T> where T : struct {
	
	public static T From(string name){
		try{
			return (T)Enum.Parse(typeof(T), name);
		}
		catch (ArgumentException){
			return default(T);
		}
	}
}
