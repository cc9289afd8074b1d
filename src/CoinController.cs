/*
 * Holds the player's coin total in a static field backed by the PlayerPrefs key totalCoins. Each
 * change is saved and registered listeners are notified so that coin displays can refresh. Init
 * must run after GameController.instance exists, because its Global.StartCoins is the default for
 * a new player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class CoinController : MonoBehaviour {
  public static int MY_COINS = 0;
  static UnityEvent coinTextEvent = new UnityEvent();

  public CoinController() {
  }

  public static void Init() {
    MY_COINS = PlayerPrefs.GetInt("totalCoins", GameController.instance.Global.StartCoins);
  }

  public static void RemoveCoins(int qtt) {
    // Remove coins de MY_COINS

    MY_COINS -= qtt;

    // Spending more than the balance sets it to 0 instead of letting it go negative.
    if (MY_COINS <= 0) {
      MY_COINS = 0;
    }


    PlayerPrefs.SetInt("totalCoins", MY_COINS);
    PlayerPrefs.Save();
    // atualiza a exibição da quantidade de moedas
    coinTextEvent.Invoke();
  }

  public static void AddCoins(int scoreFinal) {
    // Adiciona coins com metodo dentro de MY_COINS
    MY_COINS += scoreFinal;
    PlayerPrefs.SetInt("totalCoins", MY_COINS);
    PlayerPrefs.Save();

    // Checked on every add, so once the total reaches 99999 the achievement is reported again on
    // each later add.
    if (MY_COINS >= 99999) {
      GameCenterController.onReportAchievement("CgkIwt2mmpwREAIQCg");
    }

    // atualiza a exibição da quantidade de moedas
    coinTextEvent.Invoke();
  }

  public static bool hasEnoughCoins(int valueToCompare) {
    if (MY_COINS >= valueToCompare) {
      return true;
    } else {
      return false;
    }

  }

  // --------------------------- callbacks --------------------------- //
  public static void registerEvent(UnityAction newEvent) {
    coinTextEvent.AddListener(newEvent);
  }

  /// <summary>
  /// Counts a Text from the number it shows towards MY_COINS over duration seconds: going from 100
  /// to 200 over 1 s shows 150 at 0.5 s. int.Parse throws if the text is not a whole number.
  /// </summary>
  public static IEnumerator animateNumber(Text target, float duration) {
    int current = int.Parse(target.text);

    int start = current;

    float timer = 0;
    while (timer < duration) {
      float progress = (timer / duration);
      current = (int) Mathf.Lerp(start, MY_COINS, progress);
      target.text = current.ToString();

      yield return null;

      timer += Time.deltaTime;
    }

    current = MY_COINS;
    target.text = current.ToString();
  }
}
