/*
 * Describes one score range with its class name, badge color and talk text.
 */
using UnityEngine;

public class ScoreClassInterval {

    public float lowerbound = 0;//下限
    public float upperbound = 0;//上限
    public string className = string.Empty;//等级名称
    public string badgeColor = string.Empty;
    public string talkWord = string.Empty;

}
