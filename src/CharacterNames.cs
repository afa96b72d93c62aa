/*
 * Makes random display names from two fixed name lists, as a single word, "Last First", or a word
 * with a number appended, possibly lowercased. getRandomNameAnyStyle picks one of those three
 * formats at random.
 */
using System;
using UnityEngine;

//=========
public static class CharacterNames
{
    public static string[] firstNames = { "Sergio", "Daniel", "Carolina", "David", "Reina", "Saul", "Bernard", "Danny", "Dimas", "Yuri", "Ivan", "Andrei", "Laura" };
    public static string[] lastNames = { "Tapia", "Gutierrez", "Rueda", "Galviz", "Yuli", "Rivera", "Mamami", "Saucedo"
        , "Dominguez", "Escobar", "Martin", "Crespo", "Johnson", "Williams", "Jones", "Brown", "David", "Miller"
        , "Wilson", "Anderson", "Thomas", "Jackson", "White", "Robinson", "Marshmallow", "Chomper" };
	
	//=====	
	public static string getRandomString(string[] s)
	{
		// The integer upper bound is exclusive, so every index can come up; an empty array would
		// make s[0] throw.
		int i = UnityEngine.Random.RandomRange(0, s.Length);
		return s[i];
	}
	
	//======
	public static string getRandomWord()
	{
		// Rolls 51 to 99 pick a last name, so last names come up 49% of the time.
		int roll = UnityEngine.Random.RandomRange(0, 100);
		if (roll > 50)
		{
			return getRandomString(lastNames);
		}
		else
		{
			return getRandomString(firstNames);
		}
	}
	
	//======
	public static string getRandomNameNickStyle()
	{
		// Integer upper bounds are exclusive, so numbers fall in 1970–1999, 70–98 or 0–999.
		int yearOrNumberOrEither = UnityEngine.Random.Range(0, 3);
		int numberToUse=0;
		
		if (yearOrNumberOrEither == 0)
		{
			numberToUse = UnityEngine.Random.Range(1970, 2000);
		}
		else if (yearOrNumberOrEither == 1)
		{
			numberToUse = UnityEngine.Random.Range(70, 99);
		}
		else
		{
			numberToUse = UnityEngine.Random.Range(0, 1000);
		}
		
		string s = getRandomWord();
		
		if (UnityEngine.Random.Range(0, 100) > 50)
		{
			s = s.ToLower();
		}
		
		// For example, "Laura" lowercased with 1985 gives "laura1985".
		return s + numberToUse;
	}
	
	//======
	public static string getRandomNameOfficialStyle()
	{
		return getRandomString(lastNames) + " " + getRandomString(firstNames);
	}
	
	//======
	public static string getRandomNameAnyStyle()
	{
		int r = UnityEngine.Random.Range(0, 3);
		
		if (r == 0)
		{
			return getRandomWord();
		}
		else if (r == 1)
		{
			return getRandomNameOfficialStyle();
		}
		else if (r == 2)
		{
			return getRandomNameNickStyle();
		}
		
		return getRandomWord();
	}
}
