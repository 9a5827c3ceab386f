/*
 * Classifies a user-entered name as Ok, Slang or WrongFormat. Do first loads, once, a
 * case-insensitive slang pattern from an asset bundle XML. It tests the raw text and two stripped
 * versions against that pattern, and only then checks the allowed character set. DoForeign applies
 * only a punctuation blacklist and never consults the slang pattern.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

public class WordFilter {

    /// <summary>
    /// FilterType
    /// </summary>
    public enum FilterType {
        Ok,
        Slang,
        WrongFormat
    };

    private Regex slangFilter; 

    public WordFilter() { }

    /// <summary>
    /// A missing pattern or empty input is reported as Slang, so nothing passes when the pattern
    /// could not be loaded.
    /// </summary>
    public FilterType Do(string input) {

        Load();

        if (slangFilter == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return FilterType.Slang;
        }

        if (string.IsNullOrEmpty(input)) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return FilterType.Slang;
        }

        if (slangFilter.IsMatch(input)) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return FilterType.Slang;
        }

        // Keeps only Hangul syllables, digits, Latin letters and a few jamo, so slang split by
        // spaces or symbols still matches; e.g. "a b!" becomes "ab".
        string s1_white = Regex.Replace(input, @"[^가-힣0-9a-zA-Zㅁㅇㄹㅂㅅㅍㄲㅆㅄㅗㅒㅣㅏㅡㅐㅕㅟㅔ]", string.Empty);

        if (slangFilter.IsMatch(s1_white)) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return FilterType.Slang;
        }

        // The second pass also strips digits, catching slang broken up by numbers.
        s1_white = Regex.Replace(input, @"[^가-힣a-zA-Zㅁㅇㄹㅂㅅㅍㄲㅆㅄㅗㅒㅣㅏㅡㅐㅕㅟㅔ]", string.Empty);

        if (slangFilter.IsMatch(s1_white)) {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return FilterType.Slang;
        }

        // Slang is tested first, so text with both slang and bad characters reports Slang. Allowed
        // here: Hangul syllables, digits, Latin letters, '.', '_' and '-'.
        string s1_white_Wrong = @"[^가-힣0-9a-zA-Z._-]";

        if (Regex.IsMatch(input, s1_white_Wrong)) {
            return FilterType.WrongFormat;
        }

        return FilterType.Ok;
    }

    public FilterType DoForeign(string input) {

        // Rejects the listed symbols and the space; the backslash is checked separately below.
        string s1_white_Wrong = "[~!@#$%^&*()+|`=<>}{;':\",/<? \\[|\\]]";

        if (Regex.IsMatch(input, s1_white_Wrong)) {
            return FilterType.WrongFormat;
        }

        if (input.IndexOf('\\') != -1) {
            return FilterType.WrongFormat;
        }

        return FilterType.Ok;
    }

    /// <summary>
    /// Leaves slangFilter null on any failure, so the next Do call tries the load again.
    /// </summary>
    private void Load() {

        if (slangFilter != null) {
            return;
        }

        AssetBundleLoader o_assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");

        if (o_assetBundleLoader == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        XmlSlang o_xmlSlang = o_assetBundleLoader.LoadXml<XmlSlang>("x/xslang");

        if (o_xmlSlang == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        if (string.IsNullOrEmpty(o_xmlSlang.slang)) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        this.slangFilter = new Regex(o_xmlSlang.slang, RegexOptions.IgnoreCase);
    }
}
