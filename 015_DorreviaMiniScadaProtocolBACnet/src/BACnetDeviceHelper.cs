/*
 * Helpers that turn BACnet read results into flat rows, match them to property definitions, and
 * pack alarm bits. Flatten produces rows carrying object instance, type, property and one value.
 * JoinProperties pairs those rows with definitions for the current model and version to build
 * BACnetProperty objects that hold the read and write callbacks. The alarm methods treat
 * binary-value objects 10 to 26 among valid "AlarmInput" properties as bits of one integer, each
 * weighted by its BScaler. CreateAddress and CreateName build short display strings from a
 * definition's object type, instance and property identifier.
 */
namespace Dorrevia.MiniScada.Protocol.BACnet
{
  using System;
  using System.Collections.Generic;
  using System.IO.BACnet;
  using System.Linq;
  using Dorrevia.MiniScada.Interface;
  using Dorrevia.MiniScada.Utilities.PropertiesXml;

  /// <summary>
  /// Defines BACnet helper methods
  /// </summary>
  public static class BACnetDeviceHelper
  {
    #region BacnetValueExt

    /// <summary>
    /// Makes one row per entry in value.Properties, all sharing the object id held in value.Value.
    /// A property with several values keeps only the first, and a null value list gives
    /// default(BacnetValue).
    /// </summary>
    public static List<BacnetValueExtFlattened> Flatten(this BacnetValueExt value)
    {
      var description = value.Value.As<BacnetObjectId>();
      return value.Properties.Select(
        c => new BacnetValueExtFlattened
               {
                 Instance = description.Instance,
                 Type = description.Type,
                 priority = c.priority,
                 property = c.property,
                 value = c.value == null ? default(BacnetValue) : c.value.FirstOrDefault()
               }).ToList();
    }

    /// <summary>
    /// Single-property form where the caller supplies instance and type. A non-null but empty value
    /// list makes First throw.
    /// </summary>
    public static BacnetValueExtFlattened Flatten(this BacnetPropertyValue value, uint objectInstance, BacnetObjectTypes objectType)
    {
      return new BacnetValueExtFlattened
               {
                 Instance = objectInstance,
                 Type = objectType,
                 property = value.property,
                 value = value.value == null ? default(BacnetValue) : value.value.Cast<BacnetValue>().First(),
                 priority = value.priority
               };
    }
    #endregion

    #region JoinProperties

    /// <summary>
    /// Keeps only BACnet definitions whose Model equals modelReader() and whose version range
    /// contains versionReader(). Both readers are called again for every definition, so they should
    /// be cheap and stable. Each kept definition is paired with every row whose BACnetKey matches,
    /// and Distinct then relies on BACnetProperty equality. Rows without a definition are dropped.
    /// </summary>
    public static List<IProperty> JoinProperties(
      this List<BacnetValueExtFlattened> values,
      BacnetAddress adr,
      uint deviceId,
      PropertyDefinitions<PropertyDefinitionExt> definitions,
      Action<BACnetProperty> read,
      Func<BACnetProperty, bool> write,
      Func<string> versionReader,
      Func<string> modelReader)
    {
      return
        definitions.Properties.Where(
          c =>
          c.IsBACnet() && c.Model == modelReader()
          && HelperExtensions.IsVersionBetween(versionReader(), c.MinVersion, c.MaxVersion))
          .Join(values, def => def.BACnetKey, v => v.BACnetKey, (def, v) => new BACnetProperty(adr, def, v.ToString(), deviceId, v.value, read, write, versionReader))
          .Distinct().Cast<IProperty>().ToList();
    }

    /// <summary>
    /// Builds a property for one row from the first BACnet definition with the same key. It skips
    /// the model and version filter and passes a null version reader. It throws
    /// InvalidOperationException when no definition matches.
    /// </summary>
    public static IProperty JoinProperties(
      this BacnetValueExtFlattened value,
      BacnetAddress adr,
      uint deviceId,
      PropertyDefinitions<PropertyDefinitionExt> definitions,
      Action<BACnetProperty> read = null,
      Func<BACnetProperty, bool> write = null)
    {
      return
        definitions.Properties.Where(c => c.IsBACnet() && c.BACnetKey == value.BACnetKey)
          .Select(c => new BACnetProperty(adr, c, value.ToString(), deviceId, value.value, read, write, null))
          .First();
    }

    #endregion

    #region BacnetValues

    /// <summary>
    /// Filters definitions by model and version like JoinProperties, then keeps each value whose
    /// object-id key equals a definition's BACnetKeyTwo3rd. The result holds the values, not the
    /// definitions. A value matched by several definitions appears several times until Distinct
    /// removes the repeats.
    /// </summary>
    public static IList<BacnetValue> JoinValues(
      this IList<BacnetValue> values,
      PropertyDefinitions<PropertyDefinitionExt> definitions,
      Func<string> versionReader,
      Func<string> modelReader)
    {
      return
        definitions.Properties.Where(
          c =>
          c.IsBACnet() && c.Model == modelReader()
          && HelperExtensions.IsVersionBetween(versionReader(), c.MinVersion, c.MaxVersion))
          .Join(values, def => def.BACnetKeyTwo3rd, v => GetKeyFromBacnetObjectId(v.As<BacnetObjectId>()), (def, v) => v)
          .Distinct().ToList();
    }

    #endregion
    /// <summary>
    /// Helper method that switches integer values of the IProperty to Value2 (uint, int, enum)
    /// </summary>
    public static List<PropertyDefinitionExt> SwitchToValue2(this List<PropertyDefinitionExt> properties)
    {
      // Only the first element decides whether a definition holds integers. An empty Values array
      // makes First throw. The list is changed in place and the same instance is returned for
      // chaining.
      properties.Where(c => c.Values != null).ToList().ForEach(
        c =>
          {
            if (c.Values.First() is IntegerValue)
            {
              for (var i = 0; i < c.Values.Length; i++)
                ((IntegerValue)c.Values[i]).SwitchToValue2();
            }
          });
      return properties;
    }

    #region helper methods

    /// <summary>
    /// Key is Instance*10^11 + Type*10^7, e.g. instance 3, type 2 gives 300020000000; every
    /// instance and type keeps its own digits, so keys stay distinct.
    /// </summary>
    public static ulong GetKeyFromBacnetObjectId(this BacnetObjectId value)
    {
      // Instance is widened to ulong by the UL constant, so the product is computed in 64 bits.
      return (value.Instance * 100000000000UL) + ((ulong)value.Type * 10000000UL);
    }

    public static bool ArePropertiesInitialized(this List<IProperty> properties)
    {
      if (properties == null) return false;
      if (properties.Count == 0) return false;
      // True as soon as at least one property reports IsValid; invalid entries alone count as not
      // initialized.
      var x = (from c in properties where c.IsValid == true select c).Count();
      return x > 0;
    }

    public static bool AnyAlarms(this List<IProperty> properties)
    {
      //AlarmInput Alarms extension via BacnetProperties
      if (properties == null) return false;
      if (properties.Count == 0) return false;
      // The typed range variable casts every element to BACnetProperty, so a list holding other
      // IProperty types throws InvalidCastException. The result is true when the valid AlarmInput
      // values sum above zero.
      var x = (from BACnetProperty p in properties where p.IsValid == true && p.Selector == "AlarmInput" select Convert.ToInt32(p.Value)).Sum();
      return x > 0;
    }

    public static int GetAlarms(this List<IProperty> properties)
    {
      if (properties == null) return 0;
      if (properties.Count == 0) return 0;

      // Same cast as in AnyAlarms. The filtered list is what GetAlarmValue and GetAlarmScaler
      // search by instance.
      var bacprop = (from BACnetProperty p in properties where p.IsValid == true && p.Selector == "AlarmInput" select p).ToList();
      //get alarms status int
      int x = 0;
      // Each instance adds value times scaler, and a missing instance adds 0. For example,
      // instance 10 at 1 with scaler 1 plus instance 11 at 1 with scaler 2 gives 3. Because this
      // is a plain sum, the order of the lines does not matter.
      x = x + (GetAlarmValue(bacprop, 10) * GetAlarmScaler(bacprop, 10)); //AH
      x = x + (GetAlarmValue(bacprop, 11) * GetAlarmScaler(bacprop, 11)); //AHH
      x = x + (GetAlarmValue(bacprop, 12) * GetAlarmScaler(bacprop, 12)); //AL
      x = x + (GetAlarmValue(bacprop, 14) * GetAlarmScaler(bacprop, 14)); //AVH
      x = x + (GetAlarmValue(bacprop, 15) * GetAlarmScaler(bacprop, 15)); //AVHH
      x = x + (GetAlarmValue(bacprop, 16) * GetAlarmScaler(bacprop, 16)); //AVL
      x = x + (GetAlarmValue(bacprop, 17) * GetAlarmScaler(bacprop, 17)); //BH1
      x = x + (GetAlarmValue(bacprop, 18) * GetAlarmScaler(bacprop, 18)); //BH2
      x = x + (GetAlarmValue(bacprop, 19) * GetAlarmScaler(bacprop, 19)); //B1
      x = x + (GetAlarmValue(bacprop, 20) * GetAlarmScaler(bacprop, 20)); //B2
      x = x + (GetAlarmValue(bacprop, 21) * GetAlarmScaler(bacprop, 21)); //BL1
      x = x + (GetAlarmValue(bacprop, 13) * GetAlarmScaler(bacprop, 13)); //T1
      x = x + (GetAlarmValue(bacprop, 22) * GetAlarmScaler(bacprop, 22)); //T2
      x = x + (GetAlarmValue(bacprop, 23) * GetAlarmScaler(bacprop, 23));
      x = x + (GetAlarmValue(bacprop, 24) * GetAlarmScaler(bacprop, 24));
      x = x + (GetAlarmValue(bacprop, 25) * GetAlarmScaler(bacprop, 25));
      x = x + (GetAlarmValue(bacprop, 26) * GetAlarmScaler(bacprop, 26));
      return x;
    }

    public static void SetAlarms(this List<IProperty> properties, int alarms)
    {
      if (properties == null) return;
      if (properties.Count == 0) return;

      // Reverse of GetAlarms. Each instance is set to 1 when alarms shares a bit with its scaler,
      // otherwise 0.
      var bacprop = (from BACnetProperty p in properties where p.IsValid == true && p.Selector == "AlarmInput" select p).ToList();
      SetAlarmValue(bacprop, 10, alarms); //AH
      SetAlarmValue(bacprop, 11, alarms); //AHH
      SetAlarmValue(bacprop, 12, alarms); //AL
      SetAlarmValue(bacprop, 14, alarms); //AVH
      SetAlarmValue(bacprop, 15, alarms); //AVHH
      SetAlarmValue(bacprop, 16, alarms); //AVL
      SetAlarmValue(bacprop, 17, alarms); //BH1
      SetAlarmValue(bacprop, 18, alarms); //BH2
      SetAlarmValue(bacprop, 19, alarms); //B1
      SetAlarmValue(bacprop, 20, alarms); //B2
      SetAlarmValue(bacprop, 21, alarms); //BL1
      SetAlarmValue(bacprop, 13, alarms); //T1
      SetAlarmValue(bacprop, 22, alarms); //T2
      SetAlarmValue(bacprop, 23, alarms);
      SetAlarmValue(bacprop, 24, alarms);
      SetAlarmValue(bacprop, 25, alarms);
      SetAlarmValue(bacprop, 26, alarms);
    }
    public static int GetAlarmValue(this List<BACnetProperty> properties, uint instance)
    {
      // Matches only binary-value objects, and the first one with the instance wins. A null Value
      // converts to 0.
      var x = (from BACnetProperty c in properties where c.ObjectType == BacnetObjectTypes.OBJECT_BINARY_VALUE && c.ObjectInstance == instance select c).FirstOrDefault();
      return x == null ? 0 : Convert.ToInt32(x.Value);
    }
    public static bool GetAlarmValueBool(this BACnetProperty prop)
    {
      return prop == null ? false : Convert.ToBoolean(prop.Value);
    }
    public static int GetAlarmScaler(this List<BACnetProperty> properties, uint instance)
    {
      var x = (from BACnetProperty c in properties where c.ObjectType == BacnetObjectTypes.OBJECT_BINARY_VALUE && c.ObjectInstance == instance select c).FirstOrDefault();
      // With no matching object the scaler is 0, so GetAlarms adds nothing and SetAlarmValue would
      // write 0.
      return x == null ? 0 : (int)x.BScaler;
    }
    private static void SetAlarmValue(this List<BACnetProperty> properties, uint instance, int val)
    {
      // Instances absent from the list are skipped without writing.
      int x = properties.FindIndex(c => c.ObjectType == BacnetObjectTypes.OBJECT_BINARY_VALUE && c.ObjectInstance == instance);
      if (x < 0) return;
      
      int sc = GetAlarmScaler(properties, instance);
      // The 1 or 0 is converted to the property's own ValueType before SetValue. For example,
      // alarms 3 and scaler 2 give 3 & 2 = 2 > 0, so the value is 1.
      properties[x].SetValue(Convert.ChangeType((val & sc) > 0 ? 1 : 0, properties[x].ValueType));

    }
    public static string CreateAddress(this PropertyDefinitionExt definition)
    {
      // Only the all-zero combination counts as unknown, so type 0 (AI) with instance 0 and
      // property 0 never gets an address.
      if ((definition.BacnetObjectType == 0) && (definition.BacnetPropertyIdentifier == 0) && (definition.BacnetObjectInstance == 0)) return "unknown";

      var objtype = "";
      // Maps BACnet object type numbers to short labels, and unlisted types become "?".
      switch (definition.BacnetObjectType)
      {
        case 0: objtype = "AI";
          break;
        case 1: objtype = "AO";
          break;
        case 2: objtype = "AV";
          break;
        case 3: objtype = "BI";
          break;
        case 4: objtype = "BO";
          break;
        case 5: objtype = "BV";
          break;
        case 8: objtype = "DVO";
          break;
        case 13: objtype = "MSI";
          break;
        case 14: objtype = "MSO";
          break;
        case 19: objtype = "MSV";
          break;
        case 15: objtype = "NC";
          break;
        case 18: objtype = "AVO";
          break;
        default: objtype = "?";
          break;
      }

      // Type 8 always includes the property identifier, for example "DVO:1:75". Other types get a
      // suffix only for property identifiers 117, 77 and 22.
      if (definition.BacnetObjectType == 8)
      {
        return string.Format("{0}:{1}:{2}", objtype, definition.BacnetObjectInstance, definition.BacnetPropertyIdentifier);
      }
      // For example, type 2, instance 5, property 117 gives "AV:5 - unit".
      if (definition.BacnetPropertyIdentifier == 117)
      {
        return string.Format("{0}:{1} - unit", objtype, definition.BacnetObjectInstance);
      }
      if (definition.BacnetPropertyIdentifier == 77)
      {
        return string.Format("{0}:{1} - name", objtype, definition.BacnetObjectInstance);
      }
      if (definition.BacnetPropertyIdentifier == 22)
      {
        return string.Format("{0}:{1} - COV", objtype, definition.BacnetObjectInstance);
      }
      // Any other property identifier gives just type and instance, for example "AI:3".
      return string.Format("{0}:{1}", objtype, definition.BacnetObjectInstance);
    }
    public static string CreateName(this PropertyDefinitionExt definition)
    {
      // The all-zero case falls back to the description after a tab, since no address can be
      // formed.
      if ((definition.BacnetObjectType == 0) && (definition.BacnetPropertyIdentifier == 0) && (definition.BacnetObjectInstance == 0)) return "?????" + "   \t" + definition.Description;

      var objtype = "";
      // This table has no entry for type 8, so such definitions get "?" here.
      switch (definition.BacnetObjectType)
      {
        case 0: objtype = "AI";
          break;
        case 1: objtype = "AO";
          break;
        case 2: objtype = "AV";
          break;
        case 3: objtype = "BI";
          break;
        case 4: objtype = "BO";
          break;
        case 5: objtype = "BV";
          break;
        case 13: objtype = "MSI";
          break;
        case 14: objtype = "MSO";
          break;
        case 19: objtype = "MSV";
          break;
        case 15: objtype = "NC";
          break;
        case 18: objtype = "AVO";
          break;
        default: objtype = "?";
          break;
      }

      // Tab-separated "label:instance" and name, for example "BV:12 \t Pump".
      return string.Format("{0}:{1} \t {2}", objtype, definition.BacnetObjectInstance, definition.Name);
    }

    #endregion
  }
}
