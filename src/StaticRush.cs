/*
 * Data row holding an id, a user level and three obscured gold and time search conditions.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class StaticRush {
  public ObscuredInt id;
  public ObscuredInt user_level;
  public ObscuredInt	condition_gold_search;
  public ObscuredInt	condition_gold_change;
  public ObscuredInt	condition_time_search;
}
