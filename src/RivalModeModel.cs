/*
 * Holds the stage table and ball-group table for the rival and endless modes as embedded JSON. It
 * turns a stage's group percentages into a pool of group names, then draws from that pool to build
 * each ball's RoundData. Init parses both tables and builds GroupDatasDic, so it must run before
 * LoadLevelProb, Endless_MakeBallList or any round getter. One of those two fill methods loads
 * CurLevelGroupSequence; each GetRoundDataAndDelete call then moves one random group into
 * UsedGroupSequence, returns the ball prepared on the previous call and prepares the next one
 * through BallData. RemakeLevelGroupSequence moves the used groups back into the pool, and two
 * separate lists map a stage number to presentation data and tournament names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RivalModeModel : MonoBehaviour {
	/// <summary>
	/// Eighty stage rows, StageOrder 0 to 79, parsed into LevelDatas by Init. Each row's six
	/// Group*Prob values are percentages that LoadLevelProb turns into counts of group names out of
	/// Goal. A RelaxIndex of 1 to 4 replaces that mix with a single relax group. The three
	/// FrameInterval values are copied into the public fields of the same names. A row whose
	/// percentages sum below 100 leaves the top of the 0..99 draw range without an owner.
	/// </summary>
	private string LevelDataJson = "{\"LevelDataList\":[\n" +
		"{\"StageOrder\":\"0\",\"Goal\":\"2\",\"GroupEasyProb\":\"100\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"0\",\"EnemySideFrameInterval\":\"0.0638\",\"MiddleFrameInterval\":\"0.033\",\"PlayerSideFrameInterval\":\"0.065\",\"RelaxIndex\":\"0\",\"EnemyName\":\"LITTLE BROTHER\"},\n" +
		"{\"StageOrder\":\"1\",\"Goal\":\"2\",\"GroupEasyProb\":\"50\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"50\",\"EnemySideFrameInterval\":\"0.0638\",\"MiddleFrameInterval\":\"0.033\",\"PlayerSideFrameInterval\":\"0.0645\",\"RelaxIndex\":\"0\",\"EnemyName\":\"BEST FRIEND\"},\n" +
		"{\"StageOrder\":\"2\",\"Goal\":\"4\",\"GroupEasyProb\":\"50\",\"GroupNormalProb\":\"50\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"0\",\"EnemySideFrameInterval\":\"0.0638\",\"MiddleFrameInterval\":\"0.033\",\"PlayerSideFrameInterval\":\"0.064\",\"RelaxIndex\":\"0\",\"EnemyName\":\"MATHS TEACHER\"},\n" +
		"{\"StageOrder\":\"3\",\"Goal\":\"3\",\"GroupEasyProb\":\"30\",\"GroupNormalProb\":\"40\",\"GroupMiddleProb\":\"30\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"0\",\"EnemySideFrameInterval\":\"0.0638\",\"MiddleFrameInterval\":\"0.0365\",\"PlayerSideFrameInterval\":\"0.063\",\"RelaxIndex\":\"0\",\"EnemyName\":\"BABY SISTER\"},\n" +
		"{\"StageOrder\":\"4\",\"Goal\":\"3\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"40\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.0638\",\"MiddleFrameInterval\":\"0.033\",\"PlayerSideFrameInterval\":\"0.063\",\"RelaxIndex\":\"0\",\"EnemyName\":\"SCHOOL BEST\"},\n" +
		"{\"StageOrder\":\"5\",\"Goal\":\"4\",\"GroupEasyProb\":\"0\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"100\",\"EnemySideFrameInterval\":\"0.0638\",\"MiddleFrameInterval\":\"0.033\",\"PlayerSideFrameInterval\":\"0.063\",\"RelaxIndex\":\"0\",\"EnemyName\":\"VILLAGE BEST\"},\n" +
		"{\"StageOrder\":\"6\",\"Goal\":\"4\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"30\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"20\",\"EnemySideFrameInterval\":\"0.0638\",\"MiddleFrameInterval\":\"0.033\",\"PlayerSideFrameInterval\":\"0.063\",\"RelaxIndex\":\"0\",\"EnemyName\":\"OUR ARTIST\"},\n" +
		"{\"StageOrder\":\"7\",\"Goal\":\"5\",\"GroupEasyProb\":\"15\",\"GroupNormalProb\":\"25\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"15\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"25\",\"EnemySideFrameInterval\":\"0.053\",\"MiddleFrameInterval\":\"0.023\",\"PlayerSideFrameInterval\":\"0.063\",\"RelaxIndex\":\"0\",\"EnemyName\":\"PROFESSIONAL\"},\n" +
		"{\"StageOrder\":\"8\",\"Goal\":\"5\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"25\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"35\",\"EnemySideFrameInterval\":\"0.0618\",\"MiddleFrameInterval\":\"0.0338\",\"PlayerSideFrameInterval\":\"0.06\",\"RelaxIndex\":\"0\",\"EnemyName\":\"TOWN BEST\"},\n" +
		"{\"StageOrder\":\"9\",\"Goal\":\"3\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"25\",\"GroupHardProb\":\"25\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.0616\",\"MiddleFrameInterval\":\"0.0336\",\"PlayerSideFrameInterval\":\"0.06\",\"RelaxIndex\":\"2\",\"EnemyName\":\"CITY BEST\"},\n" +
		"{\"StageOrder\":\"10\",\"Goal\":\"7\",\"GroupEasyProb\":\"0\",\"GroupNormalProb\":\"30\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.0614\",\"MiddleFrameInterval\":\"0.0334\",\"PlayerSideFrameInterval\":\"0.06\",\"RelaxIndex\":\"0\",\"EnemyName\":\"MY NEIGHBOR\"},\n" +
		"{\"StageOrder\":\"11\",\"Goal\":\"7\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.0552\",\"MiddleFrameInterval\":\"0.0305\",\"PlayerSideFrameInterval\":\"0.055\",\"RelaxIndex\":\"0\",\"EnemyName\":\"FATHER'S BOSS\"},\n" +
		"{\"StageOrder\":\"12\",\"Goal\":\"11\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.0577\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.055\",\"RelaxIndex\":\"0\",\"EnemyName\":\"COUNTRY BEST\"},\n" +
		"{\"StageOrder\":\"13\",\"Goal\":\"8\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"10\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.0576\",\"MiddleFrameInterval\":\"0.0295\",\"PlayerSideFrameInterval\":\"0.055\",\"RelaxIndex\":\"0\",\"EnemyName\":\"CANADA NO.3\"},\n" +
		"{\"StageOrder\":\"14\",\"Goal\":\"10\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.0575\",\"MiddleFrameInterval\":\"0.029\",\"PlayerSideFrameInterval\":\"0.055\",\"RelaxIndex\":\"0\",\"EnemyName\":\"HONG KONG NO.2\"},\n" +
		"{\"StageOrder\":\"15\",\"Goal\":\"8\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"10\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"50\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.029\",\"PlayerSideFrameInterval\":\"0.055\",\"RelaxIndex\":\"0\",\"EnemyName\":\"AUSTRALIA NO.5\"},\n" +
		"{\"StageOrder\":\"16\",\"Goal\":\"5\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"30\",\"GroupMiddleProb\":\"30\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"0\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.029\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"1\",\"EnemyName\":\"MY SISTER\"},\n" +
		"{\"StageOrder\":\"17\",\"Goal\":\"8\",\"GroupEasyProb\":\"25\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"55\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"0\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.029\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"JAPAN NO.6\"},\n" +
		"{\"StageOrder\":\"18\",\"Goal\":\"10\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.045\",\"MiddleFrameInterval\":\"0.028\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"SWEDEN NO.4\"},\n" +
		"{\"StageOrder\":\"19\",\"Goal\":\"10\",\"GroupEasyProb\":\"30\",\"GroupNormalProb\":\"15\",\"GroupMiddleProb\":\"10\",\"GroupHardProb\":\"15\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.045\",\"MiddleFrameInterval\":\"0.028\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"GERMANY NO.5\"},\n" +
		"{\"StageOrder\":\"20\",\"Goal\":\"8\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.045\",\"MiddleFrameInterval\":\"0.028\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"GREECE NO.3\"},\n" +
		"{\"StageOrder\":\"21\",\"Goal\":\"8\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"40\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.045\",\"MiddleFrameInterval\":\"0.028\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"POLAND NO.2\"},\n" +
		"{\"StageOrder\":\"22\",\"Goal\":\"12\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"25\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"25\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"2\",\"EnemyName\":\"BRAZIL NO.4\"},\n" +
		"{\"StageOrder\":\"23\",\"Goal\":\"10\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"USA NO.5\"},\n" +
		"{\"StageOrder\":\"24\",\"Goal\":\"8\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"ROMANIA NO.3\"},\n" +
		"{\"StageOrder\":\"25\",\"Goal\":\"8\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"30\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"MY GRANDMA\"},\n" +
		"{\"StageOrder\":\"26\",\"Goal\":\"12\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"15\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"15\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"USA NO.3\"},\n" +
		"{\"StageOrder\":\"27\",\"Goal\":\"7\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.028\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"CZECH REP. NO.3\"},\n" +
		"{\"StageOrder\":\"28\",\"Goal\":\"6\",\"GroupEasyProb\":\"15\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"15\",\"GroupHardProb\":\"25\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"35\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.028\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"3\",\"EnemyName\":\"SINGAPORE NO.2\"},\n" +
		"{\"StageOrder\":\"29\",\"Goal\":\"13\",\"GroupEasyProb\":\"15\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"10\",\"GroupHardProb\":\"25\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.028\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"S.KOREA NO.4\"},\n" +
		"{\"StageOrder\":\"30\",\"Goal\":\"9\",\"GroupEasyProb\":\"0\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"100\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.028\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"FRANCE NO.3\"},\n" +
		"{\"StageOrder\":\"31\",\"Goal\":\"11\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"30\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"20\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"USA NO.2\"},\n" +
		"{\"StageOrder\":\"32\",\"Goal\":\"8\",\"GroupEasyProb\":\"15\",\"GroupNormalProb\":\"25\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"15\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"25\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"RUSSIA NO.4\"},\n" +
		"{\"StageOrder\":\"33\",\"Goal\":\"8\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"25\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"35\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"FINLAND NO.1\"},\n" +
		"{\"StageOrder\":\"34\",\"Goal\":\"10\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"25\",\"GroupHardProb\":\"25\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"OUR PROGRAMMER\"},\n" +
		"{\"StageOrder\":\"35\",\"Goal\":\"7\",\"GroupEasyProb\":\"0\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"100\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"S.KOREA NO.2\"},\n" +
		"{\"StageOrder\":\"36\",\"Goal\":\"9\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"30\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"20\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"ITALY NO.3\"},\n" +
		"{\"StageOrder\":\"37\",\"Goal\":\"13\",\"GroupEasyProb\":\"15\",\"GroupNormalProb\":\"25\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"15\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"25\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"RUSSIA NO.3\"},\n" +
		"{\"StageOrder\":\"38\",\"Goal\":\"5\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"25\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"35\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"GERMANY NO.2\"},\n" +
		"{\"StageOrder\":\"39\",\"Goal\":\"9\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"25\",\"GroupHardProb\":\"25\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"CHINA NO.5\"},\n" +
		"{\"StageOrder\":\"40\",\"Goal\":\"9\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"40\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"20\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"ITALY NO.2\"},\n" +
		"{\"StageOrder\":\"41\",\"Goal\":\"5\",\"GroupEasyProb\":\"100\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"0\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"4\",\"EnemyName\":\"GERMANY NO.2\"},\n" +
		"{\"StageOrder\":\"42\",\"Goal\":\"7\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"10\",\"GroupHardProb\":\"30\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"20\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"CHINA NO.4\"},\n" +
		"{\"StageOrder\":\"43\",\"Goal\":\"7\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"30\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"GERMANY NO.1\"},\n" +
		"{\"StageOrder\":\"44\",\"Goal\":\"10\",\"GroupEasyProb\":\"0\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"40\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"S.KOREA NO.2\"},\n" +
		"{\"StageOrder\":\"45\",\"Goal\":\"7\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"USA NO.1\"},\n" +
		"{\"StageOrder\":\"46\",\"Goal\":\"17\",\"GroupEasyProb\":\"0\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"CHINA NO.3\"},\n" +
		"{\"StageOrder\":\"47\",\"Goal\":\"11\",\"GroupEasyProb\":\"0\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"40\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"SINGAPORE NO.1\"},\n" +
		"{\"StageOrder\":\"48\",\"Goal\":\"19\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"10\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"CHINA NO.1\"},\n" +
		"{\"StageOrder\":\"49\",\"Goal\":\"20\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"PINGPONG KING\"},\n" +
		"{\"StageOrder\":\"50\",\"Goal\":\"8\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"10\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"50\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"51\",\"Goal\":\"10\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"30\",\"GroupMiddleProb\":\"30\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"0\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"52\",\"Goal\":\"5\",\"GroupEasyProb\":\"25\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"55\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"0\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"53\",\"Goal\":\"6\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"54\",\"Goal\":\"12\",\"GroupEasyProb\":\"30\",\"GroupNormalProb\":\"15\",\"GroupMiddleProb\":\"10\",\"GroupHardProb\":\"15\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"55\",\"Goal\":\"9\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"56\",\"Goal\":\"11\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"40\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"57\",\"Goal\":\"13\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"25\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"25\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"58\",\"Goal\":\"8\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"59\",\"Goal\":\"10\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"60\",\"Goal\":\"7\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"30\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"61\",\"Goal\":\"10\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"15\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"15\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"62\",\"Goal\":\"13\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"63\",\"Goal\":\"9\",\"GroupEasyProb\":\"15\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"15\",\"GroupHardProb\":\"25\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"35\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"64\",\"Goal\":\"12\",\"GroupEasyProb\":\"15\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"10\",\"GroupHardProb\":\"25\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"65\",\"Goal\":\"18\",\"GroupEasyProb\":\"0\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"100\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"66\",\"Goal\":\"7\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"30\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"20\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"67\",\"Goal\":\"12\",\"GroupEasyProb\":\"15\",\"GroupNormalProb\":\"25\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"15\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"25\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"68\",\"Goal\":\"17\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"25\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"35\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"69\",\"Goal\":\"19\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"25\",\"GroupHardProb\":\"25\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"70\",\"Goal\":\"7\",\"GroupEasyProb\":\"0\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"100\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"71\",\"Goal\":\"17\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"30\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"10\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"20\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"72\",\"Goal\":\"11\",\"GroupEasyProb\":\"15\",\"GroupNormalProb\":\"25\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"15\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"25\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"73\",\"Goal\":\"19\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"25\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"20\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"35\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"74\",\"Goal\":\"20\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"25\",\"GroupHardProb\":\"25\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"40\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"75\",\"Goal\":\"7\",\"GroupEasyProb\":\"20\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"40\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"20\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"76\",\"Goal\":\"17\",\"GroupEasyProb\":\"100\",\"GroupNormalProb\":\"0\",\"GroupMiddleProb\":\"0\",\"GroupHardProb\":\"0\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"0\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"77\",\"Goal\":\"11\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"20\",\"GroupMiddleProb\":\"10\",\"GroupHardProb\":\"30\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"20\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"78\",\"Goal\":\"19\",\"GroupEasyProb\":\"10\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"30\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"},\n" +
		"{\"StageOrder\":\"79\",\"Goal\":\"20\",\"GroupEasyProb\":\"0\",\"GroupNormalProb\":\"10\",\"GroupMiddleProb\":\"20\",\"GroupHardProb\":\"40\",\"GroupExpertProb\":\"0\",\"GroupExtremeProb\":\"30\",\"EnemySideFrameInterval\":\"0.05\",\"MiddleFrameInterval\":\"0.03\",\"PlayerSideFrameInterval\":\"0.05\",\"RelaxIndex\":\"0\",\"EnemyName\":\"\"}\n" +
	"],\n" +
	"\"RubberBandData\":{\"TooHardThresHold\":\"\",\"TooHardSlope\":\"\",\"TooHardUpperBound\":\"\"}}";

	/// <summary>
	/// Maps each group name to integer indexes that Init casts to FirstVariation and
	/// SecondVariation. Every GroupName must match exactly the literals pushed into
	/// CurLevelGroupSequence by LoadLevelProb and Endless_MakeBallList, because the round getters
	/// index GroupDatasDic with those literals and a missing key throws KeyNotFoundException. A
	/// group with several indexes lets each ball pick one at random; Group_Extreme has three
	/// first-variation indexes, so each of them comes up about a third of the time.
	/// </summary>
	private string GroupDataJson = 
		"{\"GroupJsonLists\":[\n{\"GroupName\":\"Group_Easy\",\"FirstVariationIndexs\":[1],\"SecondVariationIndexs\":[1]},\n" +
		"{\"GroupName\":\"Group_Normal\",\"FirstVariationIndexs\":[2,3],\"SecondVariationIndexs\":[1]},\n" +
		"{\"GroupName\":\"Group_Middle\",\"FirstVariationIndexs\":[4],\"SecondVariationIndexs\":[1]},\n" +
		"{\"GroupName\":\"Group_Hard\",\"FirstVariationIndexs\":[1,3],\"SecondVariationIndexs\":[2]},\n" +
		"{\"GroupName\":\"Group_Expert\",\"FirstVariationIndexs\":[1],\"SecondVariationIndexs\":[5]},\n" +
		"{\"GroupName\":\"Group_Extreme\",\"FirstVariationIndexs\":[2,3,4],\"SecondVariationIndexs\":[3]},\n" +
		"{\"GroupName\":\"Group_Relax1\",\"FirstVariationIndexs\":[2],\"SecondVariationIndexs\":[1]},\n" +
		"{\"GroupName\":\"Group_Relax2\",\"FirstVariationIndexs\":[1],\"SecondVariationIndexs\":[1]},\n" +
		"{\"GroupName\":\"Group_Relax3\",\"FirstVariationIndexs\":[3],\"SecondVariationIndexs\":[1]},\n" +
		"{\"GroupName\":\"Group_Relax4\",\"FirstVariationIndexs\":[1],\"SecondVariationIndexs\":[2]}\n" +
		"]}";
	/// <summary>
	/// Parse target for GroupDataJson, read only while Init builds GroupDatasDic.
	/// </summary>
	private GroupJson GroupJson = new GroupJson ();
	/// <summary>
	/// Group name to its allowed variations, rebuilt by Init. Every lookup in the round getters and
	/// in Level_GetRoundDataNotDelete goes through this dictionary.
	/// </summary>
	private Dictionary<string, GroupData> GroupDatasDic = new Dictionary<string, GroupData> ();
	/// <summary>
	/// Working percentages per group, set from the loaded stage row or from the endless constants.
	/// The random fill treats them as consecutive bands on 0..99 in the order Easy, Normal, Middle,
	/// Hard, Expert, Extreme. Easy starts at 100, so before any load every draw would fall in the
	/// Easy band.
	/// </summary>
	private float groupEasyProb = 100;
	private float groupNormalProb;
	private float groupMiddleProb;
	private float groupHardProb;
	private float groupExpertProb;
	private float groupExtremeProb;

	/// <summary>
	/// Ball returned by the latest GetRoundDataAndDelete call, and also the base that
	/// Level_GetRoundDataNotDelete varies from.
	/// </summary>
	private RoundData curRoundData = new RoundData ();
	/// <summary>
	/// Ball prepared one step ahead. After round 0, each GetRoundDataAndDelete call returns this
	/// object as the current ball and then replaces it, which is what Level_GetNextRoundData and
	/// Endless_GetNextRoundData expose.
	/// </summary>
	private RoundData nextRounData = new RoundData ();
	/// <summary>
	/// Seed state for round 0: the opening ball is this state with the first drawn variations
	/// applied. So the first ball starts from the left, Fast, with no speed effect before those
	/// variations change it.
	/// </summary>
	private RoundData firstRoundData =  new RoundData(){IsFromLeft = true, MovementType = MovementType.Fast, SpeedType = SpeedType.Nothing};
	/// <summary>
	/// Frame intervals, copied from the stage row by LoadLevelProb or set to fixed values by
	/// Endless_MakeBallList. This class only stores them; it never reads them itself.
	/// </summary>
	public float enemySideFrameInterval;
	public float middleFrameInterval;
	public float playerSideFrameInterval;
	/// <summary>
	/// Parsed stage table, filled from LevelDataJson by Init and searched by StageOrder in
	/// LoadLevelProb.
	/// </summary>
	public LevelDatas LevelDatas = new LevelDatas();
	/// <summary>
	/// Pool of group names not yet played. A name appears once per ball, so a group added three
	/// times can be drawn three times before it runs out.
	/// </summary>
	public List<string> CurLevelGroupSequence = new List<string>();
	/// <summary>
	/// Groups drawn since the last refill, kept so RemakeLevelGroupSequence can return them. Across
	/// the two lists each filled entry exists exactly once.
	/// </summary>
	public List<string> UsedGroupSequence = new List<string>();
	/// <summary>
	/// Stage row found by the last LoadLevelProb call; null until that call finds a row.
	/// </summary>
	private LevelDatas.LevelDataObj CurLevelData;
	/// <summary>
	/// Ball target. It starts as the stage's Goal and sizes the pool; for mixed stages and endless
	/// mode it is then replaced by the pool size plus one. Level_Goal reports it as an int.
	/// </summary>
	private float Goal = 10f;
	/// <summary>
	/// RelaxIndex of the loaded stage. Values 1 to 4 select Group_Relax1 to Group_Relax4; any other
	/// value uses the percentage mix.
	/// </summary>
	private int relaxIndex = 0;

	/// <summary>
	/// Twenty-five presentation entries with StageOrder 0 to 24 and no gaps, read through
	/// GetRivalData. This list is keyed separately from the level table, so an EnemyName here need
	/// not match the level row with the same StageOrder; at StageOrder 1, for example, the two
	/// names differ.
	/// </summary>
	public List<BridgeData> BridgeDataList = new List<BridgeData> () {
		new BridgeData () { EnemyName = "LITTLE BROTHER", StageOrder = 0, SpriteIndex = 2, DialogPos = new Vector3 (96f, 303f), NumberPos = new Vector3 (-207, 184), DefeatedTextPos = new Vector3(6.7f, -316),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = "You win." },
		new BridgeData () { EnemyName = "MY GRANDMA", StageOrder = 1, SpriteIndex = 1, DialogPos = new Vector3 (96f, 205f), NumberPos = new Vector3 (272, 98), DefeatedTextPos = new Vector3(-26, -329),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = "Boy, you are lucky this time." },
		new BridgeData () { EnemyName = "SCHOOL BEST", StageOrder = 2, SpriteIndex = 3, DialogPos = new Vector3 (96f, 346f), NumberPos = new Vector3 (-218, 316), DefeatedTextPos = new Vector3(15, -168),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = "You are good." },
		new BridgeData () { EnemyName = "TOWN BEST", StageOrder = 3, SpriteIndex = 6, DialogPos = new Vector3 (96f, 365f), NumberPos = new Vector3 (-205, 72), DefeatedTextPos = new Vector3(-14, -177),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = "You win, just not my day." },

		new BridgeData () { EnemyName = "TRUMP", StageOrder = 4, SpriteIndex = 0, DialogPos = new Vector3 (96f, 405f), NumberPos = new Vector3 (-204, 133), DefeatedTextPos = new Vector3(50, -239.1f),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = "Look, I can win you anytime." },

		new BridgeData () { EnemyName = "USA NO.1", StageOrder = 5, SpriteIndex = 9, DialogPos = new Vector3 (96f, 266f), NumberPos = new Vector3 (-221, 474), DefeatedTextPos = new Vector3(39, -198),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = "You are an amazing player." },
		new BridgeData () { EnemyName = "N.KOREA NO.1", StageOrder = 6, SpriteIndex = 15, DialogPos = new Vector3 (96f, 285f), NumberPos = new Vector3 (188, 205), DefeatedTextPos = new Vector3(-117, 43),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = "(Clap, clap, clap)" },
		new BridgeData () { EnemyName = "SINGAPORE NO.1", StageOrder = 7, SpriteIndex = 17, DialogPos = new Vector3 (96f, 337f), NumberPos = new Vector3 (234, 403), DefeatedTextPos = new Vector3(39, -90),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = "Well Played." },
		new BridgeData () { EnemyName = "CHINA NO.1", StageOrder = 8, SpriteIndex = 18, DialogPos = new Vector3 (96f, 507f), NumberPos = new Vector3 (203, 123), DefeatedTextPos = new Vector3(-25, -73),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = "You win, I'm impressed." },
		new BridgeData () { EnemyName = "PINGPONG KING", StageOrder = 9, SpriteIndex = 19, DialogPos = new Vector3 (96f, 337f), NumberPos = new Vector3 (-228, 540), DefeatedTextPos = new Vector3(143, 148),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = "This is not over yet." },

		new BridgeData () { EnemyName = "Sam", StageOrder = 10, SpriteIndex = 4, DialogPos = new Vector3 (96f, 205f), NumberPos = new Vector3 (6f, 472f), DefeatedTextPos = new Vector3(-5.5f, -186.9f),
			BackTextInMenu = "Programmer", BackTextFontSize = 170, WordsWhenLose = "Oh, I made this game too easy." },
		new BridgeData () { EnemyName = "Mia", StageOrder = 11, SpriteIndex = 5, DialogPos = new Vector3 (96f, 276f), NumberPos = new Vector3 (2.8f, 7.9f), DefeatedTextPos = new Vector3(10, 87),
			BackTextInMenu = "Artist", BackTextFontSize = 250, WordsWhenLose = "I guess I'm better at graphics." },
		new BridgeData () { EnemyName = "Nora", StageOrder = 12, SpriteIndex = 7, DialogPos = new Vector3 (96f, 254f), NumberPos = new Vector3 (6f, 15f), DefeatedTextPos = new Vector3(75.4f, 55),
			BackTextInMenu = "Marketing", BackTextFontSize = 190, WordsWhenLose = "Don't bully me, please." },
		new BridgeData () { EnemyName = "Lena", StageOrder = 13, SpriteIndex = 8, DialogPos = new Vector3 (96f, 355f), NumberPos = new Vector3 (0f, 588f), DefeatedTextPos = new Vector3(-5.58f, -186),
			BackTextInMenu = "Manager", BackTextFontSize = 200, WordsWhenLose = "Not today." },

		new BridgeData () { EnemyName = "Owen", StageOrder = 14, SpriteIndex = 10, DialogPos = new Vector3 (96f, 348f), NumberPos = new Vector3 (0f, 68f), DefeatedTextPos = new Vector3(-64, 161),
			BackTextInMenu = "Producer", BackTextFontSize = 190, WordsWhenLose = "You've just beaten the no.1!" },
		new BridgeData () { EnemyName = "All staff", StageOrder = 15, SpriteIndex = 11, DialogPos = new Vector3 (96f, 432f), NumberPos = new Vector3 (3f, 700f), DefeatedTextPos = new Vector3(-163.8f, -11.5f),
			BackTextInMenu = "Rentelor", BackTextFontSize = 183, WordsWhenLose = "Outstanding! Only 1% beat us." },

		new BridgeData () { EnemyName = "ITALY NO.2", StageOrder = 16, SpriteIndex = 12, DialogPos = new Vector3 (96f, 301f), NumberPos = new Vector3 (201f, 397f), DefeatedTextPos = new Vector3(-163.8f, -11.5f),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = string.Empty },
		new BridgeData () { EnemyName = "GERMANY NO.2", StageOrder = 17, SpriteIndex = 13, DialogPos = new Vector3 (96f, 254f), NumberPos = new Vector3 (181f, 457f), DefeatedTextPos = new Vector3(-30, 87),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = string.Empty },
		new BridgeData () { EnemyName = "S.KOREA NO.2", StageOrder = 18, SpriteIndex = 14, DialogPos = new Vector3 (96f, 383f), NumberPos = new Vector3 (-92f, 36f), DefeatedTextPos = new Vector3(-7.7f, -214),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = string.Empty },

		new BridgeData () { EnemyName = "Sam", StageOrder = 19, SpriteIndex = 20, DialogPos = new Vector3 (96f, 318f), NumberPos = new Vector3 (-213, 401), DefeatedTextPos = new Vector3(-71, -447),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = string.Empty },
		new BridgeData () { EnemyName = "Mia", StageOrder = 20, SpriteIndex = 21, DialogPos = new Vector3 (96f, 465f), NumberPos = new Vector3 (204, 74), DefeatedTextPos = new Vector3(22, 201),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = string.Empty },
		new BridgeData () { EnemyName = "Owen", StageOrder = 21, SpriteIndex = 22, DialogPos = new Vector3 (96, 252.8f), NumberPos = new Vector3 (211, 461.3f), DefeatedTextPos = new Vector3(-81.9f, -83.1f),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = string.Empty },
		new BridgeData () { EnemyName = "Lena", StageOrder = 22, SpriteIndex = 23, DialogPos = new Vector3 (96, 408.2f), NumberPos = new Vector3 (-222, 72), DefeatedTextPos = new Vector3(38.7f, 225.1f),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = string.Empty },
		new BridgeData () { EnemyName = "Nora", StageOrder = 23, SpriteIndex = 24, DialogPos = new Vector3 (96f, 369f), NumberPos = new Vector3 (-264, 543), DefeatedTextPos = new Vector3(-39, 123),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = string.Empty },

		new BridgeData () { EnemyName = "CHINA NO.3", StageOrder = 24, SpriteIndex = 16, DialogPos = new Vector3 (96f, 386f), NumberPos = new Vector3 (-204, 626), DefeatedTextPos = new Vector3(100, 250),
			BackTextInMenu = string.Empty, BackTextFontSize = 300, WordsWhenLose = string.Empty }
	};

	/// <summary>
	/// Tournament name and position records for stage numbers 10 to 15 only, looked up by
	/// GetOGTournamentRivalName.
	/// </summary>
	public List<OGTournamentRivalName> OGTournamentDataList = new List<OGTournamentRivalName> () {
		new OGTournamentRivalName () { StageOrder = 10, Name = "Sam", Position = "Programmer" },
		new OGTournamentRivalName () { StageOrder = 11, Name = "Mia", Position = "Artist" },
		new OGTournamentRivalName () { StageOrder = 12, Name = "Nora", Position = "Marketing" },
		new OGTournamentRivalName () { StageOrder = 13, Name = "Manager", Position = "Lena" },
		new OGTournamentRivalName () { StageOrder = 14, Name = "Producer", Position = "Owen" },
		new OGTournamentRivalName () { StageOrder = 15, Name = "Team", Position = "Rentelor" }
	};

	/// <summary>
	/// Public pool of twelve short rival lines, exposed for other components to pick from.
	/// </summary>
	public string[] RivalWinWord = { "Try again?", "C'mon, try harder.", "Are you still there?", "I can wait for you.", "You are almost there.", "You have to act faster!", "My grandma can beat me.", "I'm sure you can beat me.",
		"Don't think, just do it.", "I love you.", "I'm the Ping Pong King!", "No one beats me." };
	/// <summary>
	/// Public pool of six share prompts. The \n sequences inside the strings are line breaks, so
	/// each prompt spans two lines of text.
	/// </summary>
	public string[] BeggingWord = {  "Love this game?\nCan help us share this gif?", "We worked day and night for 8 months.\nHelp us share?", "We are running out of money,\nplease help us share?",
		"Share this funny gif, others will laugh\n,I promise.", "This is the Ping Pong King Dance.\nShare please?", "Only 2% can win the title \"Ping Pong King\". \nShare Victory?" };

	/// <summary>
	/// Parses both JSON strings into their objects and rebuilds GroupDatasDic from GroupJson. Each
	/// integer index is cast straight to its enum, so what an index means follows the underlying
	/// values of FirstVariation and SecondVariation, not its position in the list.
	/// </summary>
	public void Init() {
		// Clearing first lets Init run again without Add throwing on group names already present.
		GroupDatasDic.Clear ();
		// FromJsonOverwrite fills the existing GroupJson and LevelDatas instances rather than
		// creating new ones, so references other code holds to LevelDatas stay valid.
		JsonUtility.FromJsonOverwrite (GroupDataJson, GroupJson);
		JsonUtility.FromJsonOverwrite (LevelDataJson, LevelDatas);
		// One GroupData per JSON entry, with the variation lists kept in JSON order so the random
		// index in the round getters matches that order.
		foreach (var item in GroupJson.GroupJsonLists) {
			GroupData groupData = new GroupData ();
			foreach (var item1 in item.FirstVariationIndexs) {
				groupData.FirstVariation.Add ((FirstVariation)item1);
			}
			foreach (var item2 in item.SecondVariationIndexs) {
				groupData.SecondVariation.Add ((SecondVariation)item2);
			}
			// Dictionary.Add throws ArgumentException if two JSON entries share a GroupName.
			GroupDatasDic.Add (item.GroupName, groupData);
		}
	}

	//파일에서 스테이지와 그룹 확률을 불러온다.
	public void LoadLevelProb(int stageOrder)
	{
		// stageOrder must equal a row's StageOrder, 0 to 79 in the embedded table. Find returns
		// null for any other value, and the next line then throws NullReferenceException. Init
		// must have filled LevelDataList before this call.
		CurLevelData = LevelDatas.LevelDataList.Find (x => x.StageOrder == stageOrder);
		// Copies the row into the working fields, so the fill below and later calls use these
		// copies rather than CurLevelData.
		groupEasyProb = CurLevelData.GroupEasyProb;
		groupNormalProb = CurLevelData.GroupNormalProb;
		groupMiddleProb = CurLevelData.GroupMiddleProb;
		groupHardProb = CurLevelData.GroupHardProb;
		groupExpertProb = CurLevelData.GroupExpertProb;
		groupExtremeProb = CurLevelData.GroupExtremeProb;
		// Goal holds the row's value only until the fill below; the mixed path overwrites it at
		// the end.
		Goal = CurLevelData.Goal;
		relaxIndex = CurLevelData.RelaxIndex;
		enemySideFrameInterval = CurLevelData.EnemySideFrameInterval;
		playerSideFrameInterval = CurLevelData.PlayerSideFrameInterval;
		middleFrameInterval = CurLevelData.MiddleFrameInterval;
		int remainProb = 0;
		// Both lists are emptied so a new stage starts from a fresh pool, with nothing left over
		// for RemakeLevelGroupSequence to bring back.
		CurLevelGroupSequence.Clear();
		UsedGroupSequence.Clear();

		//릴렉스 모드라면 미리 정해진 그룹으로 채운다.
		if (relaxIndex == 1) 
		{
			// Relax stages fill the pool with Goal copies of one relax group and return early, so
			// Goal is not reset to pool size plus one as in the mixed path. Stage 16, with
			// RelaxIndex 1 and Goal 5, gets five Group_Relax1 entries, and Level_Goal returns 5.
			MakeBallList(CurLevelGroupSequence, "Group_Relax1", (int)Goal);
			return;
		}
		else if(relaxIndex == 2)
		{
			// Stages 9 and 22 use RelaxIndex 2; stage 9 with Goal 3 gets three Group_Relax2
			// entries.
			MakeBallList(CurLevelGroupSequence, "Group_Relax2", (int)Goal);
			return;
		}
		else if(relaxIndex == 3)
		{
			// Only stage 28 uses RelaxIndex 3; its Goal of 6 gives six Group_Relax3 entries.
			MakeBallList(CurLevelGroupSequence, "Group_Relax3", (int)Goal);
			return;
		}
		else if(relaxIndex == 4)
		{
			// Only stage 41 uses RelaxIndex 4, giving five Group_Relax4 entries.
			MakeBallList(CurLevelGroupSequence, "Group_Relax4", (int)Goal);
			return;
		}

		// Counts how many balls the whole-number shares already cover. Each (int) cast truncates
		// toward zero, so fractional shares leave a shortfall. Stage 3 (Goal 3, Easy 30, Normal
		// 40, Middle 30) gives 0.9→0, 1.2→1 and 0.9→0, so remainProb is 1 and the calls below add
		// a single Group_Normal entry.
		remainProb = (int)(groupEasyProb * Goal / 100) + (int)(groupNormalProb * Goal / 100) + (int)(groupMiddleProb * Goal / 100)
		+ (int)(groupHardProb * Goal / 100) + (int)(groupExpertProb * Goal / 100) + (int)(groupExtremeProb * Goal / 100);
		//그룹이 채운 확률을 그룹으로 넣고 남은 확률을 무작위로 넣는다.
		MakeBallList(CurLevelGroupSequence, "Group_Easy", (int)(groupEasyProb * Goal / 100));
		// Each call adds the same truncated count that was summed into remainProb, so the pool
		// size now equals remainProb. A group with a 0 percentage gets a count of 0 and adds
		// nothing.
		MakeBallList(CurLevelGroupSequence, "Group_Normal", (int)(groupNormalProb * Goal / 100));
		MakeBallList(CurLevelGroupSequence, "Group_Middle", (int)(groupMiddleProb * Goal / 100));
		MakeBallList(CurLevelGroupSequence, "Group_Hard", (int)(groupHardProb * Goal / 100));
		MakeBallList(CurLevelGroupSequence, "Group_Expert", (int)(groupExpertProb * Goal / 100));
		MakeBallList(CurLevelGroupSequence, "Group_Extreme", (int)(groupExtremeProb * Goal / 100));

		// Fills the shortfall one ball at a time with a weighted draw. Random.Range with int
		// arguments returns 0 to 99, and each group owns a band of that range as wide as its
		// percentage. For stage 3 two draws run: below 30 adds Easy, 30 to 69 adds Normal, and 70
		// to 99 adds Middle. A draw at or above the summed percentages matches no branch and adds
		// nothing, but the counter still advances.
		for (; remainProb < Goal; ++remainProb) 
		{
			int prob = UnityEngine.Random.Range(0, 100);
			if (0 <= prob && prob < groupEasyProb) 
			{
				MakeBallList(CurLevelGroupSequence, "Group_Easy", 1);
			} else if (groupEasyProb <= prob && prob < groupEasyProb + groupNormalProb) 
			{
				MakeBallList(CurLevelGroupSequence, "Group_Normal", 1);
			} else if (groupEasyProb + groupNormalProb <= prob && prob < groupEasyProb + groupNormalProb + groupMiddleProb) 
			{
				MakeBallList(CurLevelGroupSequence, "Group_Middle", 1);
			}else if (groupEasyProb + groupNormalProb + groupMiddleProb <= prob && prob < groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb) 
			{
				MakeBallList(CurLevelGroupSequence, "Group_Hard", 1);
			} else if (groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb <= prob && prob < groupEasyProb + 
				groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb) 
			{
				MakeBallList(CurLevelGroupSequence, "Group_Expert", 1);
			} else if (groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb <= prob 
				&& prob < groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb + groupExtremeProb) 
			{
				MakeBallList(CurLevelGroupSequence, "Group_Extreme", 1);
			}
		}
		// Goal becomes the actual pool size plus one, so it counts what was really added. Stage 3
		// ends with three entries and Goal 4. Stage 0 (Goal 2, Easy 100) gets two Easy entries
		// from the truncated share, skips the loop and ends with Goal 3.
		Goal = CurLevelGroupSequence.Count + 1;
	}

	//레벨_그룹리스트에 넣을 그룹을 개수 만큼 넣는다.
	public void MakeBallList(List<string> groupSequence, string groupType, int count)
	{
		// Appends count copies of groupType to the given list. A count of zero or less adds
		// nothing, which is how groups with a 0 percentage or a truncated share of 0 are skipped.
		for (int i = 0; i < count; i++) 
		{
			groupSequence.Add (groupType);			
		}
	}
	/// <summary>
	/// Returns Goal truncated to int. It reflects the last LoadLevelProb or Endless_MakeBallList
	/// call, or the initial 10 before either runs.
	/// </summary>
	public int Level_Goal()
	{
		return (int)Goal;
	}

	//공을 다 친 뒤 사용된 그룹을 다시 넣는다.
	public void RemakeLevelGroupSequence()
	{
		// Appends every used group back onto the pool, then clears the used list so the pool again
		// holds every entry from the last fill. Order does not matter, because draws pick a random
		// index.
		foreach (var item in UsedGroupSequence) 
		{
			CurLevelGroupSequence.Add (item);
		}
		UsedGroupSequence.Clear ();
	}

	//레벨_그룹리스트에서 그룹을 가져와서 사용한 뒤 그룹리스트에서 지운다.
	//이미 가져온 다음 공에 대한 데이터를 현재 공에 대해 넘겨주고 다음 데이터를 설정한다.
	//round 0은 첫번째 라운드이다.
	public RoundData Level_GetRoundDataAndDelete(int round)
	{
		// Draws a random pool entry, then a random index into that group's first and second
		// variation lists. Random.Range with int arguments excludes the upper bound, so every
		// index is in range while those lists are non-empty.
		if (CurLevelGroupSequence.Count != 0) {
			var groupId = CurLevelGroupSequence[UnityEngine.Random.Range(0, CurLevelGroupSequence.Count)];
			var firstVariation = GroupDatasDic[groupId].FirstVariation[UnityEngine.Random.Range(0, GroupDatasDic[groupId].FirstVariation.Count)];
			var secondVariation = GroupDatasDic[groupId].SecondVariation[UnityEngine.Random.Range(0, GroupDatasDic[groupId].SecondVariation.Count)];
			// Remove deletes the first entry equal to groupId, not necessarily the drawn index;
			// since equal names are interchangeable, the pool ends up the same.
			CurLevelGroupSequence.Remove(groupId);
			UsedGroupSequence.Add(groupId);
			// On round 0 the drawn variations are applied twice: once to firstRoundData to build
			// the current ball, then to that ball to build the next one. On later rounds the ball
			// prepared by the previous call is returned, and the new draw only shapes the ball
			// after it. So each drawn group affects the ball one step ahead.
			if (round == 0) 
			{
				curRoundData = BallData(firstRoundData, firstVariation, secondVariation);
			}	
			else
			{
				curRoundData = nextRounData;
			}
			// nextRounData is always derived from the ball just returned, so side and movement
			// changes chain from ball to ball.
			nextRounData = BallData(curRoundData, firstVariation, secondVariation);
			return curRoundData;
		} else 
		{
			// With the pool empty no group is drawn and nextRounData is not replaced. This call
			// and every later one return the same object until the pool is refilled, for example
			// by RemakeLevelGroupSequence.
			curRoundData = nextRounData;
			return curRoundData;
		}
	}



	//현재 공에 대한 다음 공 데이터를 리턴
	public RoundData Level_GetNextRoundData()
	{
		// Returns the ball prepared by the last deleting getter without drawing anything. Before
		// any such call it is the RoundData created at field initialization.
		return nextRounData;
	}

	public RoundData Level_GetRoundDataNotDelete(int round)
	{
		// Round 1 returns the seed state itself, without applying any variation.
		if (round == 1) 
		{
			return firstRoundData;
		}
		// Draws a group and variations like the deleting getter, but leaves both lists untouched
		// and builds from curRoundData, so repeated calls can return different balls. The pool
		// needs at least one entry here, since Random.Range(0, 0) returns 0 and indexing an empty
		// list throws.
		var groupId = CurLevelGroupSequence[UnityEngine.Random.Range(0, CurLevelGroupSequence.Count)];
		var firstVariation = GroupDatasDic [groupId].FirstVariation [UnityEngine.Random.Range (0, GroupDatasDic [groupId].FirstVariation.Count)];
		var secondVariation = GroupDatasDic [groupId].SecondVariation [UnityEngine.Random.Range (0, GroupDatasDic [groupId].SecondVariation.Count)];
		return BallData (curRoundData, firstVariation, secondVariation);

	}

	// groupId에 대해 firstVariation, secondVariation에 해당하는 공 데이터를 리턴
	public RoundData BallData(RoundData _curRoundData, FirstVariation firstVariation, SecondVariation secondVariation)
	{
		// Builds a new RoundData and never writes to the one passed in. The first switch sets side
		// and movement from the previous ball; the second sets SpeedType and may overwrite
		// MovementType, so the second variation wins where both touch movement. Example: a
		// previous ball from the left and Fast, with ChangeFastSlowAndDirection then Impulse, ends
		// from the right and Fast with Impulse; the Slow from the first switch is overwritten.
		var data = new RoundData();
		data.IsFromLeft = _curRoundData.IsFromLeft;
		switch (firstVariation) 
		{
		// IsFromLeft keeps the previous ball's side, copied above. The same applies under
		// ChangeFastSlow.
		case FirstVariation.ChangeNothing:
			data.MovementType = _curRoundData.MovementType;
			break;
		// Flips between Slow and Fast. Any other MovementType matches neither branch, and data
		// keeps the movement a new RoundData starts with.
		case FirstVariation.ChangeFastSlow:
			if (_curRoundData.MovementType == MovementType.Slow) 
			{
				data.MovementType = MovementType.Fast;
			} else if(_curRoundData.MovementType == MovementType.Fast)
			{
				data.MovementType = MovementType.Slow;
			}
			break;
		// Same flip as ChangeFastSlow, plus the side opposite to the previous ball.
		case FirstVariation.ChangeFastSlowAndDirection:
			if (_curRoundData.MovementType == MovementType.Slow) 
			{
				data.MovementType = MovementType.Fast;
			} else if(_curRoundData.MovementType == MovementType.Fast)
			{
				data.MovementType = MovementType.Slow;
			}
			data.IsFromLeft = !_curRoundData.IsFromLeft;
			break;
		// Flips only the side; movement carries over unchanged.
		case FirstVariation.ChangeDirection:
			data.IsFromLeft = !_curRoundData.IsFromLeft;
			data.MovementType = _curRoundData.MovementType;
			break;
		}
		switch (secondVariation) 
		{
		// Clears any speed effect and leaves the first switch's side and movement as they are.
		case SecondVariation.Nothing:
			data.SpeedType = SpeedType.Nothing;
			break;
		// The three impulse variations force a movement type whatever the first switch chose: Fast
		// for Impulse and ImpulseEaseOut, Slow for ImpulseEaseIn.
		case SecondVariation.Impulse:
			data.MovementType = MovementType.Fast;
			data.SpeedType = SpeedType.Impulse;
			break;
		case SecondVariation.ImpulseEaseIn:
			data.MovementType = MovementType.Slow;
			data.SpeedType = SpeedType.ImpulseEaseIn;
			break;
		case SecondVariation.ImpulseEaseOut:
			data.MovementType = MovementType.Fast;
			data.SpeedType = SpeedType.ImpulseEaseOut;
			break;
		// Resets the side to the previous ball's side, undoing any direction change from the first
		// switch, and clears the speed effect. MovementType keeps the first switch's result.
		case SecondVariation.SuddenlySlow:
			data.IsFromLeft = _curRoundData.IsFromLeft;
			data.SpeedType = SpeedType.Nothing;
			Debug.Log ("SuddenSlow");
			break;
		}
		return data;
	}


	//-----------------endless 모드 ------------
	public void Endless_MakeBallList()
	{
		// Endless mode uses fixed percentages that sum to 100 and a Goal of 30 instead of a stage
		// row, so it does not need LevelDatas. It still relies on Init for the GroupDatasDic
		// lookups done by the round getters.
		groupEasyProb = 20;
		groupNormalProb = 10;
		groupMiddleProb = 20;
		groupHardProb = 20;
		groupExpertProb = 10;
		groupExtremeProb = 20;
		Goal = 30;
		relaxIndex = 0;
		// One fixed set of frame intervals applies to all of endless mode.
		enemySideFrameInterval = 0.05f;
		playerSideFrameInterval = 0.05f;
		middleFrameInterval = 0.03f;

		int remainProb = 0;
		// Clearing both lists discards any pool left from a previous stage or endless run.
		CurLevelGroupSequence.Clear();
		UsedGroupSequence.Clear();

		// With these constants every share is a whole number (6, 3, 6, 6, 3, 6), and the float
		// products divide exactly. So remainProb reaches 30, the random loop below never runs, and
		// the pool always holds these 30 entries.
		remainProb = (int)(groupEasyProb * Goal / 100) + (int)(groupNormalProb * Goal / 100) + (int)(groupMiddleProb * Goal / 100)
			+ (int)(groupHardProb * Goal / 100) + (int)(groupExpertProb * Goal / 100) + (int)(groupExtremeProb * Goal / 100);
		//그룹이 채운 확률을 그룹으로 넣고 남은 확률을 무작위로 넣는다.
		MakeBallList(CurLevelGroupSequence, "Group_Easy", (int)(groupEasyProb * Goal / 100));
		MakeBallList(CurLevelGroupSequence, "Group_Normal", (int)(groupNormalProb * Goal / 100));
		MakeBallList(CurLevelGroupSequence, "Group_Middle", (int)(groupMiddleProb * Goal / 100));
		MakeBallList(CurLevelGroupSequence, "Group_Hard", (int)(groupHardProb * Goal / 100));
		MakeBallList(CurLevelGroupSequence, "Group_Expert", (int)(groupExpertProb * Goal / 100));
		MakeBallList(CurLevelGroupSequence, "Group_Extreme", (int)(groupExtremeProb * Goal / 100));

		// Runs only when truncated shares fall short of Goal, which the current constants never
		// cause. A draw outside the summed bands would add nothing, as in LoadLevelProb.
		for (; remainProb < Goal; ++remainProb) 
		{
			int prob = UnityEngine.Random.Range(0, 100);
			if (0 <= prob && prob < groupEasyProb) 
			{
				MakeBallList(CurLevelGroupSequence, "Group_Easy", 1);
			} else if (groupEasyProb <= prob && prob < groupEasyProb + groupNormalProb) 
			{
				MakeBallList(CurLevelGroupSequence, "Group_Normal", 1);
			} else if (groupEasyProb + groupNormalProb <= prob && prob < groupEasyProb + groupNormalProb + groupMiddleProb) 
			{
				MakeBallList(CurLevelGroupSequence, "Group_Middle", 1);
			}else if (groupEasyProb + groupNormalProb + groupMiddleProb <= prob && prob < groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb) 
			{
				MakeBallList(CurLevelGroupSequence, "Group_Hard", 1);
			} else if (groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb <= prob && prob < groupEasyProb + 
				groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb) 
			{
				MakeBallList(CurLevelGroupSequence, "Group_Expert", 1);
			} else if (groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb <= prob 
				&& prob < groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb + groupExtremeProb) 
			{
				MakeBallList(CurLevelGroupSequence, "Group_Extreme", 1);
			}
		}
		// With the current constants this always sets Goal to 31.
		Goal = CurLevelGroupSequence.Count + 1;
	}

	//레벨_그룹리스트에서 그룹을 가져와서 사용한 뒤 그룹리스트에서 지운다.
	//이미 가져온 다음 공에 대한 데이터를 현재 공에 대해 넘겨주고 다음 데이터를 설정한다.
	//round 0은 첫번째 라운드이다.
	public RoundData Endless_GetRoundDataAndDelete(int round)
	{
		// Same draw-and-lookahead steps as Level_GetRoundDataAndDelete, over the same pool and the
		// same curRoundData and nextRounData fields. Calls to either getter therefore continue one
		// shared ball chain.
		if (CurLevelGroupSequence.Count != 0) {
			var groupId = CurLevelGroupSequence[UnityEngine.Random.Range(0, CurLevelGroupSequence.Count)];
			var firstVariation = GroupDatasDic[groupId].FirstVariation[UnityEngine.Random.Range(0, GroupDatasDic[groupId].FirstVariation.Count)];
			var secondVariation = GroupDatasDic[groupId].SecondVariation[UnityEngine.Random.Range(0, GroupDatasDic[groupId].SecondVariation.Count)];
			CurLevelGroupSequence.Remove(groupId);
			UsedGroupSequence.Add(groupId);
			// Round 0 starts the chain from firstRoundData, as in level mode; later rounds return
			// the ball prepared on the previous call.
			if (round == 0) 
			{
				curRoundData = BallData(firstRoundData, firstVariation, secondVariation);
			}	
			else
			{
				curRoundData = nextRounData;
			}
			nextRounData = BallData(curRoundData, firstVariation, secondVariation);
			return curRoundData;
		} else 
		{
			// An empty pool returns the already prepared ball again without preparing another, so
			// repeated calls yield the same object.
			curRoundData = nextRounData;
			return curRoundData;
		}
	}

	//현재 공에 대한 다음 공 데이터를 리턴
	public RoundData Endless_GetNextRoundData()
	{
		// Returns the look-ahead ball shared with level mode, with no draw.
		return nextRounData;
	}



	//rival 모드
	public BridgeData GetRivalData(int stageOrder) {
		// Returns null for stage numbers outside 0 to 24, the StageOrder range of BridgeDataList.
		// Inside that range Find returns the first entry with that StageOrder.
		if (stageOrder < 0 || stageOrder > 24) {
			return null;
		}
		return BridgeDataList.Find(x => x.StageOrder == stageOrder);
	}

	public OGTournamentRivalName GetOGTournamentRivalName(int stageOrder) {
		// Find returns null for any stage number without an entry, which is every number outside
		// 10 to 15.
		return OGTournamentDataList.Find(x => x.StageOrder == stageOrder);
	}

	/// <summary>
	/// Per-stage presentation record, filled only by the initializers in BridgeDataList. The three
	/// Vector3 fields are positions, and BackTextFontSize is set alongside BackTextInMenu for each
	/// entry.
	/// </summary>
	public class BridgeData {
		public int StageOrder;
		public string EnemyName;
		public int SpriteIndex;
		public Vector3 DialogPos;
		public Vector3 NumberPos;
		public Vector3 DefeatedTextPos;
		public string BackTextInMenu;
		public int BackTextFontSize;
		public string WordsWhenLose;
	}

	/// <summary>
	/// Position and Name default to empty strings, so a record built without them holds empty text
	/// rather than null.
	/// </summary>
	public class OGTournamentRivalName {
		public int StageOrder;
		public string Position = string.Empty;
		public string Name = string.Empty;
	}





	//-------모델 비율
	public void LoadModelPercentage()
	{
    }
    
    public float MiddleBiasPercentage;
}
