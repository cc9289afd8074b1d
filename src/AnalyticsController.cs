/*
 * Wraps the FlurryAnalytics singleton in static calls for plain, parameterised and timed events.
 * AParameter turns string, int or float values into the string map that the parameterised calls
 * take. Init starts the session and logs a start event, and isDebug only adds console logging.
 */
using UnityEngine;
using System.Collections.Generic;
using KHD;

public static class AnalyticsController  {
  /// <summary>
  /// Fixed at false here, so the Debug.Log calls below stay silent.
  /// </summary>
  private static bool isDebug = false;

  public static void Init() {
    SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.StartSession("YOUR_FLURRY_IOS_API_KEY", "YOUR_FLURRY_ANDROID_API_KEY", true);
    SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.LogEvent("Start_Session");
  }

  public static void sendEvent(string eventName) {
    if (isDebug) {
      Debug.Log("Loggin event - " + eventName);
    }

    SingletonCrossSceneAutoCreate< FlurryAnalytics >.Instance.LogEvent(eventName);
  }

  public static void sendEvent(string eventName, params AParameter[] p) {
    if (isDebug) {
      Debug.Log("Loggin event - " + eventName);
    }

    // Parameters go in through Dictionary.Add, so two parameters with the same name throw
    // ArgumentException; with no parameters an empty map is sent.
    Dictionary<string, string> e = new Dictionary<string, string>();
    for (int i = 0; i < p.Length; i++) {
      e.Add(p[i].name, p[i].getValue());

      if (isDebug) {
        Debug.Log("param event - " + p[i].name + " value - " + p[i].getValue() + " dic Lenght = " + e.Count);
      }
    }

    SingletonCrossSceneAutoCreate< FlurryAnalytics >.Instance.LogEventWithParameters(eventName, e);
  }

  public static void sendTimedEvent(string eventName) {
    if (isDebug) {
      Debug.Log("Loggin timed event - " + eventName);
    }

    SingletonCrossSceneAutoCreate< FlurryAnalytics >.Instance.LogEvent(eventName, true);
  }

  public static void stopTimedEvent(string eventName) {
    if (isDebug) {
      Debug.Log("stop Loggin timed event - " + eventName);
    }
    // Passes null here, not an empty map.
    SingletonCrossSceneAutoCreate< FlurryAnalytics >.Instance.EndTimedEvent(eventName, null);
  }

  public static void stopTimedEvent(string eventName, params AParameter[] p) {
    if (isDebug) {
      Debug.Log("stop Loggin timed event - " + eventName);
    }

    Dictionary<string, string> e = new Dictionary<string, string>();
    for (int i = 0; i < p.Length; i++) {
      e.Add(p[i].name, p[i].getValue());
      if (isDebug) {
        Debug.Log("param event - " + p[i].name + " / value - " + p[i].getValue() + " / dic Lenght = " + e.Count);
      }
    }

    SingletonCrossSceneAutoCreate< FlurryAnalytics >.Instance.EndTimedEvent(eventName, e);
  }

}

/// <summary>
/// Works as a tagged value: paramType records which constructor ran, and getValue reads only the
/// matching field, so the other two keep their zero defaults.
/// </summary>
public struct AParameter {
  private enum ParamType {
    pString, pInt, pFloat
  }
  public string name;
  private string stringValue;
  private int intValue;
  private float floatValue;
  private ParamType paramType;
  public AParameter (string _name, string _value) {
    paramType = ParamType.pString;
    name = _name;
    stringValue = _value;
    intValue = 0;
    floatValue = 0.0f;
  }
  public AParameter (string _name, int _value) {
    paramType = ParamType.pInt;
    name = _name;
    stringValue = string.Empty;
    intValue = _value;
    floatValue = 0.0f;
  }
  public AParameter (string _name, float _value) {
    paramType = ParamType.pFloat;
    name = _name;
    stringValue = string.Empty;
    intValue = 0;
    floatValue = _value;
  }
  public string getValue() {
    string returnValue = string.Empty;
    switch (paramType) {
      case ParamType.pFloat:
        // float.ToString follows the current culture, so 1.5 can come out as 1,5 on some devices.
        returnValue = floatValue.ToString();
        break;
      case ParamType.pInt:
        returnValue = intValue.ToString();
        break;
      // Covers pString and also a default-constructed struct, whose stringValue is null.
      default:
        returnValue = stringValue;
        break;
    }
    return returnValue;
  }
}
