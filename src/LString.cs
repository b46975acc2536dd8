/*
 * Keys for looking up localized text. Each constant's value is the same as its own name.
 */
using UnityEngine;
using TMPro;

public class LString
{
	public static string NEW_RECORD = "NEW_RECORD";
    public static string TOP_SCORE = "TOP_SCORE";
    public static string INSTRUCTIONS = "INSTRUCTIONS";
    public static string INFO = "INFO";
    public static string RESULT = "RESULT";
    public static string BEST = "BEST";
    public static string LAST = "LAST";
    public static string SHOP = "SHOP";
}
