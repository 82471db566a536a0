/*
 * Builds random first names by joining a random prefix to a random suffix, with separate static
 * lists for male and female names. GetName fills the lists on first use, and each fill method
 * returns early once its lists have entries, so repeated calls add no duplicates. Prefix and
 * suffix are drawn independently, so any prefix can meet any suffix of the same gender. Title
 * lists hold localization keys that GetTitle resolves through RCLocalization.GetString. GetName
 * returns the first name alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class NameGenerator
{
	//first names
	private static List<string> MaleFirstNamePrefix = new List<string> ();
	private static List<string> MaleFirstNameSuffix = new List<string> ();
	
	private static List<string> FemaleFirstNamePrefix = new List<string> ();
	private static List<string> FemaleFirstNameSuffix = new List<string> ();
	
	private static List<RCLocalization.RCLocalizationInput> StrongTitles = new List<RCLocalization.RCLocalizationInput> ();
	private static List<RCLocalization.RCLocalizationInput> FastTitles = new List<RCLocalization.RCLocalizationInput> ();
	private static List<RCLocalization.RCLocalizationInput> IntelligentTitles = new List<RCLocalization.RCLocalizationInput> ();

	public enum NameGenerator_Type {
		Strong,
		Fast,
		Intelligent,
		Random
	}

	private static void FillRecords()
	{
		FillRecords_Male_FirstName ();
		FillRecords_Female_FirstName ();

		FilRecords_Titles ();
	}

	private static void FillRecords_Male_FirstName()
	{
		// Only the prefix list is checked, because the suffix list is filled in the same call.
		if (MaleFirstNamePrefix.Count > 0)
			return;

		//beginning of male names
		MaleFirstNamePrefix.Add("And");
		// Prefixes and suffixes are added side by side but are not paired when drawn, so "And" can
		// end up with "mus".
		MaleFirstNameSuffix.Add ("reas");
		MaleFirstNamePrefix.Add("Eli");
		MaleFirstNameSuffix.Add ("as");
		MaleFirstNamePrefix.Add("Ben");
		MaleFirstNameSuffix.Add ("jamin");
		MaleFirstNamePrefix.Add("Christ");
		MaleFirstNameSuffix.Add ("ian");
		
		MaleFirstNamePrefix.Add("Hen");
		MaleFirstNameSuffix.Add ("rik");
		MaleFirstNamePrefix.Add("Jai");
		MaleFirstNamePrefix.Add("Jon");
		MaleFirstNameSuffix.Add ("lev");
		MaleFirstNamePrefix.Add("Klau");
		MaleFirstNamePrefix.Add("Lar");
		MaleFirstNamePrefix.Add("Mart");
		MaleFirstNameSuffix.Add ("in");
		
		
		MaleFirstNamePrefix.Add("Nik");
		MaleFirstNameSuffix.Add ("las");
		MaleFirstNamePrefix.Add("Ras");
		MaleFirstNameSuffix.Add ("mus");
		MaleFirstNamePrefix.Add("Sebast");
		MaleFirstNamePrefix.Add("Tho");
		MaleFirstNameSuffix.Add ("mas");
		MaleFirstNamePrefix.Add("Troel");
		MaleFirstNameSuffix.Add ("mir");
		
		//end of male names
		MaleFirstNameSuffix.Add ("yggr");
		// These suffixes have no prefix beside them, and they are drawn as often as any other
		// suffix.
		MaleFirstNameSuffix.Add ("kel");
		MaleFirstNameSuffix.Add ("leif");
		MaleFirstNameSuffix.Add ("dr");
	}

	private static void FillRecords_Female_FirstName()
	{
		if (FemaleFirstNamePrefix.Count > 0)
			return;

		//beginning of female names
		FemaleFirstNamePrefix.Add("Camil");
		FemaleFirstNameSuffix.Add("la");
		FemaleFirstNamePrefix.Add("Caro");
		FemaleFirstNamePrefix.Add("Krist");
		FemaleFirstNameSuffix.Add("ine");
		FemaleFirstNamePrefix.Add("Sof");
		FemaleFirstNameSuffix.Add("ie");

		//end of female names
		FemaleFirstNameSuffix.Add ("dis");
		FemaleFirstNameSuffix.Add ("is");
		FemaleFirstNameSuffix.Add ("er");
		// "dis" appears twice, so it is picked with double weight: 2 of the 9 female suffixes.
		FemaleFirstNameSuffix.Add ("dis");
		FemaleFirstNameSuffix.Add ("ne");
		FemaleFirstNameSuffix.Add ("sig");

		FemaleFirstNamePrefix.Add("Bryn");
		FemaleFirstNamePrefix.Add("Ing");
		FemaleFirstNamePrefix.Add("Tor");
		FemaleFirstNamePrefix.Add("An");
		FemaleFirstNamePrefix.Add("Gild");
	}

	private static void FilRecords_Titles()
	{
		if (StrongTitles.Count > 0)
			return;

		StrongTitles.Add(RCLocalization.RCLocalizationInput.NameGen_TheGreat);
		StrongTitles.Add(RCLocalization.RCLocalizationInput.NameGen_TheStrong);
		StrongTitles.Add(RCLocalization.RCLocalizationInput.NameGen_ThePowerful);

		FastTitles.Add(RCLocalization.RCLocalizationInput.NameGen_TheSwift);

		IntelligentTitles.Add(RCLocalization.RCLocalizationInput.NameGen_TheSharp);
		IntelligentTitles.Add(RCLocalization.RCLocalizationInput.NameGen_TheClever);
	}

	private static string GetRandomFirstNamePrefix(bool isFemale)
	{
		if (isFemale)
			return FemaleFirstNamePrefix[Random.Range (0, FemaleFirstNamePrefix.Count)];
		
		return MaleFirstNamePrefix[Random.Range (0, MaleFirstNamePrefix.Count)];
	}

	private static string GetRandomFirstNameSuffix(bool isFemale)
	{
		if (isFemale)
			return FemaleFirstNameSuffix[Random.Range (0, FemaleFirstNameSuffix.Count)];
		
		return MaleFirstNameSuffix[Random.Range (0, MaleFirstNameSuffix.Count)];
	}

	private static string GetFirstName(NameGenerator_Type type, bool isFemale)
	{
		string FirstName = GetRandomFirstNamePrefix (isFemale);

		// The integer Random.Range excludes its maximum, so it yields 0, 1 or 2, and one male name
		// in three ends in "s", as in "Lar" giving "Lars". Female names always take a suffix.
		if (!isFemale && Random.Range (0, 3) == 0) {
			FirstName += "s";
		} else {
			FirstName += GetRandomFirstNameSuffix (isFemale);
		}

		return FirstName;
	}

	private static string GetTitle(NameGenerator_Type type)
	{
		// Random is replaced by 0, 1 or 2, meaning Strong, Fast or Intelligent, never Random
		// itself. Fast has one title, so it always gives the same one.
		if (type == NameGenerator_Type.Random)
			type = (NameGenerator_Type) Random.Range (0, 3);

		if (type == NameGenerator_Type.Strong) {
			return RCLocalization.GetString(StrongTitles[Random.Range(0, StrongTitles.Count)]);
		} else if (type == NameGenerator_Type.Fast) {
			return RCLocalization.GetString(FastTitles[Random.Range(0, FastTitles.Count)]);
		} else if (type == NameGenerator_Type.Intelligent) {
			return RCLocalization.GetString(IntelligentTitles[Random.Range(0, IntelligentTitles.Count)]);
		}

		// Reached only for a type value outside the three handled ones.
		return string.Empty;
	}

	public static string GetName(NameGenerator_Type type, bool isFemale)
	{
		// Fills the static lists before any index is drawn; after the first call the fill methods
		// return at once.
		FillRecords ();

		// GetFirstName does not read type, so the name depends only on isFemale and the random
		// draws.
		return GetFirstName (type, isFemale);
	}
}
