/*
 * Extension methods that turn firmware version strings into numbers, test them against inclusive
 * ranges and classify device model names. A versioned model check cuts the name to its first word,
 * upper-cases it, looks it up in _models and compares the version times 100 with the stored
 * bounds, so ("Hybrid", "2.10") gives 210, which lies within 200 to 299.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Dorrevia.MiniScada.Interface {
  public static class HelperExtensions {
    private static char decimalSeparator = Convert.ToChar(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);


    /// <summary>
    /// Inclusive bounds on the version times 100, keyed by upper-case model name; CO6 accepts 3.00
    /// through 3.99, and each one-letter key shares the range of its full name.
    /// </summary>
    private static Dictionary<string, Tuple<int, int>> _models = new Dictionary<string, Tuple<int, int>>{
        { "HYBRID", new Tuple<int, int>(200, 299) },
        {"CO6", new Tuple<int, int>(300, 399) },
        { "ENERGY", new Tuple<int, int>(400, 599) },
        { "S", new Tuple<int, int>(400, 599) },
        { "MEDIUM", new Tuple<int, int>(1, 299) },
        { "M", new Tuple<int, int>(1, 299) },
        { "LARGE", new Tuple<int, int>(1, 299) },
        { "L", new Tuple<int, int>(1, 299) }
      };

    public static int ParseVersion(this string version) {

      double versionDoublePrecission = ParseVersionDouble(version);

      // Scales by 100 and rounds, so "3.1" gives 310 and "2.456" gives 246; the digits after the
      // dot count as a fraction, not as a separate minor number.
      return (int) Math.Round((versionDoublePrecission*100), 0);
    }

    public static double ParseVersionDouble(this string version)
    {
      double versionDoublePrecission = 0.0f;

      // Null, "?ERR" and "N/A" yield 0, so they pass a range check only when its lower bound is 0
      // or less.
      if (version != null && version != "?ERR" && version != "N/A")
      {

        versionDoublePrecission = Convert.ToDouble(Regex.Match(version, @"\d+\.?\d*").Value.Trim(), CultureInfo.InvariantCulture);

      }
      return versionDoublePrecission;
    }

    /// <summary>
    /// Every overload treats both bounds as inclusive.
    /// </summary>
    public static bool IsVersionBetween(this string version, double from, double to) {

      double versionDoublePrecission = 0.0f;

      versionDoublePrecission = ParseVersionDouble(version);

      return (versionDoublePrecission >= from) && (versionDoublePrecission <= to);
    }

    public static bool IsVersionBetween(this string version, string from, string to) {

      double versionDoublePrecission = 0.0f;

      versionDoublePrecission = ParseVersionDouble(version);

      return (versionDoublePrecission >= ParseVersionDouble(from)) && (versionDoublePrecission <= ParseVersionDouble(to));
    }

    /// <summary>
    /// Compares scaled whole numbers from ParseVersion, the form the bounds in _models use.
    /// </summary>
    public static bool IsVersionBetween(this string version, int from, int to) {
      int versionInt = ParseVersion(version);

      return (versionInt >= from) && (versionInt <= to);
    }

    public static bool IsVersionBetween(this double version, double from, double to) {

      return (version >= from) && (version <= to);
    }

    public static bool IsModelValid(this string model, string version) {

      string modelKeyValue = model.CleanModel();

      // Any model missing from _models is invalid, including a name starting with a space, whose
      // first word is empty.
      if (!_models.ContainsKey(modelKeyValue.ToUpperInvariant()))
        return false;

      int from = _models[modelKeyValue.ToUpperInvariant()].Item1;
      int to = _models[modelKeyValue.ToUpperInvariant()].Item2;

       return IsVersionBetween(version, from, to);
    }

    /// <summary>
    /// Floating types use the pattern under the current culture, so 3.14159 gives "3.14" or "3,14";
    /// other values use their own ToString.
    /// </summary>
    public static string ToFormatedString(this object value, string floatPattern = "#0.00") {
      if (value is float)
        return ((float)value).ToString(floatPattern);
      if (value is double)
        return ((double)value).ToString(floatPattern);
      if (value is decimal)
        return ((decimal)value).ToString(floatPattern);

      return value.ToString();
    }

    #region Models
    public static bool IsModeTypeHybrid(this string model, string version) {

      // Compares the whole string, so "Hybrid 2.10" fails here although IsModelValid would accept
      // its first word.
      return (model.ToUpperInvariant() == "HYBRID" && IsModelValid(model, version));
    }

    public static bool IsModeTypeHybrid(this string model) {

      return (model.ToUpperInvariant() == "HYBRID");
    }

    public static bool IsModeTypeCO6(this string model, string version) {

      return (model.ToUpperInvariant() == "CO6" && IsModelValid(model, version));
    }

    public static bool IsModeTypeCO6(this string model) {

      return (model.ToUpperInvariant() == "CO6");
    }

    public static bool IsModeTypeEnergy(this string model, string version) {

      return (model.ToUpperInvariant() == "ENERGY" || 
        model.ToUpperInvariant() == "S") && IsModelValid(model, version);
    }

    public static bool IsModeTypeEnergy(this string model) {

      return (model.ToUpperInvariant() == "ENERGY" ||
        model.ToUpperInvariant() == "S");
    }

    public static bool IsModeTypeMedium(this string model, string version) {

      return (model.ToUpperInvariant() == "MEDIUM" ||
        model.ToUpperInvariant() == "M") && IsModelValid(model, version);
    }

    public static bool IsModeTypeMedium(this string model) {

        return (model.ToUpperInvariant() == "MEDIUM" ||
        model.ToUpperInvariant() == "M");
    }

    public static bool IsModeTypeLarge(this string model, string version) {

      // StartsWith also admits names like "LARGE-SU", but this form still needs the cleaned name
      // to be a key of _models.
      return (model.ToUpperInvariant().StartsWith("LARGE") ||
        model.ToUpperInvariant() == "L") && IsModelValid(model, version);
    }

    public static bool IsModeTypeLarge(this string model) {

        return (model.ToUpperInvariant().StartsWith("LARGE") ||
          model.ToUpperInvariant() == "L");
    }

    /// <summary>
    /// Expands S, M, L, L-SU and L-SD to full names, then tests newModel as a case-sensitive
    /// substring: ("L-SU", "Large") is true, ("M", "medium") false.
    /// </summary>
    public static bool AreModelsRelated(this string model, string newModel) {
      string cleanNewModel;
     switch (model)
     {
        case "S":
          cleanNewModel = "Energy";
          break;
        case "M":
          cleanNewModel = "Medium";
          break;
        case "L":
          cleanNewModel = "Large";
          break;
        
       case "L-SU":
          cleanNewModel = "Large";
          break;
        
       case "L-SD":
          cleanNewModel = "Large";
          break;

        default:
          cleanNewModel = model;
          break;
     }

      return cleanNewModel.Contains(newModel);
    }

    public static string CleanModel(this string model) {
      // "Energy 4.10" becomes "Energy"; a name without spaces comes back whole.
      string modelNameWithoutTheVersionNumber = model.Split(' ').First();
     
      return modelNameWithoutTheVersionNumber;
    }


    #endregion
  }
}
