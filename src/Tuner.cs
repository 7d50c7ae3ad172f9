/*
 * Builds the sequence of ball rounds for level play and endless play. Init parses GroupDataJson
 * into a table that maps each group name to its allowed first and second variations. LoadLevelProb
 * fills CurLevelGroupSequence with group names in proportion to the level's percentages, while
 * endless mode draws one group per call from its own percentages. Each round is derived from the
 * one before it by BallData, so both modes keep a current round and a precomputed next round, and
 * round or score 0 restarts from firstRoundData. Init must run before any getter, and
 * LoadLevelProb must run before the level getters.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tuner : MonoBehaviour
{
	public string GroupDataJson = string.Empty;
	/// <summary>
	/// Target that JsonUtility.FromJsonOverwrite fills in Init; only its GroupJsonLists is read.
	/// </summary>
	private GroupJson GroupJson = new GroupJson();
	/// <summary>
	/// Keyed by GroupName from the JSON. Lookups by the fixed names "Group_Easy" through
	/// "Group_Extreme" and "Group_Relax1" through "Group_Relax4" throw if Init did not load that
	/// name.
	/// </summary>
	private Dictionary<string, GroupData> GroupDatasDic = new Dictionary<string, GroupData>();

	//groupProb = group 존재의 확률, 서로 합이 100이 되어야 함.
	private float groupEasyProb = 100f;
	/// <summary>
	/// Before LoadLevelProb runs, these stay 0 and groupEasyProb stays 100, so every random draw
	/// would land on Group_Easy.
	/// </summary>
	private float groupNormalProb;
	private float groupMiddleProb;
	private float groupHardProb;
	private float groupExpertProb;
	private float groupExtremeProb;
    /// <summary>
    /// Public copies of the interval values from the loaded level data, set in LoadLevelProb.
    /// </summary>
    public float enemySideFrameInterval; 
    public float middleFrameInterval;
    public float playerSideFrameInterval;

    private float startFrameInterval;

	private float endFrameInsterval;

	private LevelDatas.LevelDataObj CurLevelData;

	private float Goal = 10.0f;
    private int relaxIndex = 0;
	/// <summary>
	/// Endless defaults until Endless_SetProb is called: draws 0 to 79 pick Easy, 80 to 99 pick
	/// Normal, and the other groups are never chosen.
	/// </summary>
	private float endless_EasyProb = 80.0f;
	private float endless_NormalProb = 20.0f;
	private float endless_MiddleProb;
	private float endless_HardProb;
	private float endless_ExpertProb;
	private float endless_ExtremeProb;

	/// <summary>
	/// The level pair and the endless pair are kept apart, so the two modes can advance without
	/// overwriting each other's current and next round.
	/// </summary>
	private RoundData level_curRoundData = new RoundData();
	private RoundData level_nextRounData = new RoundData();
	private RoundData endless_curRoundData = new RoundData();
	private RoundData endless_nextRoundData = new RoundData();
	/// <summary>
	/// Starting round for both modes, used when round is 0 or score is 0.
	/// </summary>
	private RoundData firstRoundData = new RoundData{
		IsFromLeft = true,
		MovementType = MovementType.Fast,
		SpeedType = SpeedType.Nothing
	};

	/// <summary>
	/// 다양한 튜터 세팅을 실험해 보는 중입니다
	/// </summary>
	public void SetWhichOneToUse(int _setNumber) {
		// These bias values and TutorialBias are reset on every call, before the switch picks a
		// TutorialBias.
		TechMgr.Datastore.GameDb.Slow_BiasPercentage = 0.7f;
        TechMgr.Datastore.GameDb.Middle_BiasPercentage = 0.45f;
        TechMgr.Datastore.GameDb.MiddleHigh_BiasPercentage = 0.45f;
		TechMgr.Datastore.GameDb.Fast_BiasPercentage = 0.3f;
        TechMgr.Datastore.GameDb.TutorialBias = 1f;

		// A number outside 1 to 5 keeps the TutorialBias of 1 set above, and case 5 gives the same
		// result as case 1.
		switch (_setNumber)
		{
            //1.00, 1.08, 1.16, 1.40
			case 1:
				TechMgr.Datastore.GameDb.TutorialBias = 1.0f;
				break;
			case 2:
				TechMgr.Datastore.GameDb.TutorialBias = 1.08f;
				break;
			case 3:
				TechMgr.Datastore.GameDb.TutorialBias = 1.16f;
				break;
			case 4:
				TechMgr.Datastore.GameDb.TutorialBias = 1.40f;
				break;
			case 5:
				TechMgr.Datastore.GameDb.TutorialBias = 1f;
				break;
		}
	}

	public LevelDatas LevelDatas = new LevelDatas();

	public void Init()
	{
		// Clearing first lets Init run again without duplicate-key errors from entries already
		// loaded. A repeated GroupName inside one JSON still throws on Add.
		GroupDatasDic.Clear();

		JsonUtility.FromJsonOverwrite(GroupDataJson, GroupJson);
		
		foreach (GroupJson.GroupJsonObjs GroupJsonObj in GroupJson.GroupJsonLists)
		{
			GroupData GroupData = new GroupData();
			foreach (int FirstVariationIndexs in GroupJsonObj.FirstVariationIndexs)
			{
				// The JSON stores the variations as integers, so each one is cast straight to its
				// enum value.
				GroupData.FirstVariation.Add((FirstVariation)FirstVariationIndexs);
			}
			foreach (int SecondVariationIndexs in GroupJsonObj.SecondVariationIndexs)
			{
				GroupData.SecondVariation.Add((SecondVariation)SecondVariationIndexs);
			}
			GroupDatasDic.Add(GroupJsonObj.GroupName, GroupData);
		}
	}

	public void LoadLevelProb(int stageOrder)
	{
		// Find returns null when no entry has this StageOrder, and the reads below would then
		// fail.
		CurLevelData = LevelDatas.LevelDataList.Find(x => x.StageOrder == stageOrder);
		groupEasyProb = CurLevelData.GroupEasyProb;
		groupNormalProb = CurLevelData.GroupNormalProb;
		groupMiddleProb = CurLevelData.GroupMiddleProb;
		groupHardProb = CurLevelData.GroupHardProb;
		groupExpertProb = CurLevelData.GroupExpertProb;
		groupExtremeProb = CurLevelData.GroupExtremeProb;
		Goal = CurLevelData.Goal;
        relaxIndex = CurLevelData.RelaxIndex;
        EnemyName = CurLevelData.EnemyName;       

        enemySideFrameInterval =  CurLevelData.EnemySideFrameInterval;
        playerSideFrameInterval = CurLevelData.PlayerSideFrameInterval;
        middleFrameInterval = CurLevelData.MiddleFrameInterval;  

        int totalRoundNumber = 0; 
        // Both lists are rebuilt from scratch, so entries moved to UsedGroupSequence in an earlier
        // level are dropped.
        CurLevelGroupSequence.Clear();
        UsedGroupSequence.Clear();

        // A relax level ignores the percentages and fills the whole Goal with one relax group,
        // then returns before the random top-up.
        if (relaxIndex == 1)
        {
            MakeBallList(CurLevelGroupSequence, "Group_Relax1", (int)Goal);
            return;
        }
        else if (relaxIndex == 2)
        {
            MakeBallList(CurLevelGroupSequence, "Group_Relax2", (int)Goal);
            return;
        }
        else if (relaxIndex == 3)
        {
            MakeBallList(CurLevelGroupSequence, "Group_Relax3", (int)Goal);
            return;
        }
        else if (relaxIndex == 4)
        {
            MakeBallList(CurLevelGroupSequence, "Group_Relax4", (int)Goal);
            return;
        }

        // Each share is truncated on its own, so the sum can fall short of Goal. For example, Goal
        // 10 with Easy 55 and Normal 45 gives 5 + 4 = 9 entries.
        totalRoundNumber = (int)(groupEasyProb * Goal / 100) + (int)(groupNormalProb * Goal / 100) + (int)(groupMiddleProb * Goal / 100) + (int)(groupHardProb * Goal / 100) + (int)(groupExpertProb * Goal / 100) + (int)(groupExtremeProb * Goal / 100);
        
        MakeBallList(CurLevelGroupSequence, "Group_Easy", (int)(groupEasyProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Normal", (int)(groupNormalProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Middle", (int)(groupMiddleProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Hard", (int)(groupHardProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Expert", (int)(groupExpertProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Extreme", (int)(groupExtremeProb * Goal / 100));

        // Each round still missing is filled by one weighted draw over 0 to 99. In the example
        // above, one more draw adds Easy for 0 to 54 or Normal for 55 to 99.
        for (; totalRoundNumber < Goal; totalRoundNumber++)
        {
            int prob = Random.Range(0, 100);

            // Each branch tests a half-open slice of the running total of the percentages, in the
            // order Easy to Extreme.
            if (0 <= prob && prob < groupEasyProb )
                MakeBallList(CurLevelGroupSequence, "Group_Easy", 1);
            else if (groupEasyProb <= prob && prob < (groupEasyProb + groupNormalProb ))
                MakeBallList(CurLevelGroupSequence, "Group_Normal", 1);
            else if ((groupEasyProb + groupNormalProb) <= prob && prob < (groupEasyProb + groupNormalProb + groupMiddleProb))
                MakeBallList(CurLevelGroupSequence, "Group_Middle", 1);
            else if ((groupEasyProb + groupNormalProb + groupMiddleProb) <= prob && prob < (groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb))
                MakeBallList(CurLevelGroupSequence, "Group_Hard", 1);
            else if ((groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb) <= prob && prob < (groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb))
                MakeBallList(CurLevelGroupSequence, "Group_Expert", 1);
            else if ((groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb) <= prob && prob < (groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb + groupExtremeProb))
                MakeBallList(CurLevelGroupSequence, "Group_Extreme", 1);
        }
	}

    /// <summary>
    /// Appends count copies of the name, and adds nothing when count is 0 or negative.
    /// </summary>
    public void MakeBallList(List<string> groupSequence, string groupType, int count)
    {        
        for (int i = 0; i < count; i++)
             groupSequence.Add(groupType);
    }

	public float Level_StartFrameInterval()
	{
		return startFrameInterval;
	}

	public float Level_EndFrameInterval()
	{
		return endFrameInsterval;
	}

	public int Level_Goal()
	{
		// The fractional part of Goal is dropped.
		return (int)Goal;
	}

    public string EnemyName = string.Empty;

    public List<string> CurLevelGroupSequence = new List<string>();
    public List<string> UsedGroupSequence = new List<string>();

	public void RemakeLevelGroupSequence()
    {
        // Returns every group name drawn since the last load or remake, so the level can be
        // replayed with the same mix. Order does not matter, because selection always uses a
        // random index.
        foreach (string used in UsedGroupSequence)
        {
            CurLevelGroupSequence.Add(used);            
        }

        UsedGroupSequence.Clear();
    }
	
    public RoundData Level_GetRoundDataAndDelete(int round)
	{
        // 만약에 가능한 경우의 수를 다 썻는데 round가 남아 있다면, 현재 카운트 된 round까지만 출제한다.
        if (CurLevelGroupSequence.Count != 0)
        {
        // Duplicates weight the choice. For example, 5 Easy, 4 Normal and 1 Hard entries give Easy
        // a 50% chance.
        string selectGroup = CurLevelGroupSequence[Random.Range(0, CurLevelGroupSequence.Count)];

        FirstVariation _firstVariationType;
        SecondVariation _secondVariationType;

        _firstVariationType = GroupDatasDic[selectGroup].FirstVariation[Random.Range(0, GroupDatasDic[selectGroup].FirstVariation.Count)];    
        _secondVariationType = GroupDatasDic[selectGroup].SecondVariation[Random.Range(0, GroupDatasDic[selectGroup].SecondVariation.Count)];

            if (CurLevelGroupSequence.Count != 0)
            {
                // Remove takes the first matching string, and since equal names are
                // interchangeable, this uses up one copy of the chosen group.
                CurLevelGroupSequence.Remove(selectGroup);
                UsedGroupSequence.Add(selectGroup);
            }

            // The round returned now was precomputed as "next" on the previous call, and a new
            // next round is then derived from it. Round 0 starts the chain from firstRoundData
            // instead.
            if (round == 0)
                level_curRoundData = firstRoundData;
            else
                level_curRoundData = level_nextRounData;

            level_nextRounData = BallData(level_curRoundData, _firstVariationType, _secondVariationType);


        }
        else
        {
            // When no groups are left, the stored next round is returned again and no new next
            // round is generated.
            level_curRoundData = level_nextRounData;
        }
        
        return level_curRoundData;
    }

	/// <summary>
	/// Returns the round precomputed by the last Level_GetRoundDataAndDelete call without changing
	/// any state.
	/// </summary>
	public RoundData Level_GetNextRoundData()
	{
		return level_nextRounData;
	}

    /// <summary>
    /// Gives a preview: it draws a group and variations but leaves both sequence lists and the
    /// stored rounds unchanged. For a nonzero round it needs a non-empty CurLevelGroupSequence, or
    /// the indexing fails.
    /// </summary>
    public RoundData Level_GetRoundDataNotDelete(int round)
    {
        if (round == 0)
            return firstRoundData;

        string selectGroup = CurLevelGroupSequence[Random.Range(0, CurLevelGroupSequence.Count)];
        FirstVariation _firstVariationType;
        SecondVariation _secondVariationType;
        _firstVariationType = GroupDatasDic[selectGroup].FirstVariation[Random.Range(0, GroupDatasDic[selectGroup].FirstVariation.Count)];
        _secondVariationType = GroupDatasDic[selectGroup].SecondVariation[Random.Range(0, GroupDatasDic[selectGroup].SecondVariation.Count)];
        
            return BallData(level_curRoundData, _firstVariationType, _secondVariationType);
    }

	/// <summary>
	/// Direction starts as a copy of the previous round. The first variation can then flip
	/// direction and swap Fast and Slow, and the second variation sets the speed type.
	/// </summary>
	public RoundData BallData(RoundData _curRoundData, FirstVariation firstVariation, SecondVariation secondVariation)
	{
		RoundData nextRoundData = new RoundData();
		nextRoundData.IsFromLeft = _curRoundData.IsFromLeft;
		// 이전 라운드 정보에 따라서 자연스럽게 다음 라운드에서의 정보를 생성한다.
		switch (firstVariation)
		{
            case FirstVariation.ChangeNothing:
                nextRoundData.MovementType = _curRoundData.MovementType;
                break;
            case FirstVariation.ChangeFastSlow:
                // A movement type other than Slow or Fast is not copied here, so nextRoundData
                // keeps its default MovementType.
                if (_curRoundData.MovementType == MovementType.Slow)
                    nextRoundData.MovementType = MovementType.Fast;
                else if (_curRoundData.MovementType == MovementType.Fast)
                    nextRoundData.MovementType = MovementType.Slow;
                break;
            case FirstVariation.ChangeFastSlowAndDirection:
                if (_curRoundData.MovementType == MovementType.Slow)
                    nextRoundData.MovementType = MovementType.Fast;
                else if (_curRoundData.MovementType == MovementType.Fast)
                    nextRoundData.MovementType = MovementType.Slow;
                nextRoundData.IsFromLeft = !_curRoundData.IsFromLeft;
                break;
            case FirstVariation.ChangeDirection:
                nextRoundData.IsFromLeft = !_curRoundData.IsFromLeft;
                nextRoundData.MovementType = _curRoundData.MovementType;
                break;
		}

		switch (secondVariation)
		{
			case SecondVariation.Nothing:
                nextRoundData.SpeedType = SpeedType.Nothing;
                break;
            case SecondVariation.Impulse:
                // The impulse variations override whatever movement the first switch chose. For
                // example, ChangeFastSlow from Fast gives Slow, but Impulse then forces Fast.
                nextRoundData.MovementType = MovementType.Fast;
                nextRoundData.SpeedType = SpeedType.Impulse;
                break;
            case SecondVariation.ImpulseEaseIn:
                nextRoundData.MovementType = MovementType.Slow;
                nextRoundData.SpeedType = SpeedType.ImpulseEaseIn;
                break;
            case SecondVariation.ImpulseEaseOut:
                nextRoundData.MovementType = MovementType.Fast;
                nextRoundData.SpeedType = SpeedType.ImpulseEaseOut;
                break;
            case SecondVariation.SuddenlySlow:
                // This re-copies the previous direction, undoing any flip made by ChangeDirection
                // or ChangeFastSlowAndDirection. The movement chosen by the first switch is kept.
                nextRoundData.IsFromLeft = _curRoundData.IsFromLeft;
                nextRoundData.SpeedType = SpeedType.Nothing;
                Debug.Log("SuddenSlow");
                break;
		}

		return nextRoundData;
	}

	/// <summary>
	/// Values are percentage slices tested in order from Easy to Extreme against a draw of 0 to 99,
	/// so their running total sets each group's range.
	/// </summary>
	public void Endless_SetProb(float easyProb, float normalProb, float middleProb, float hardProb, float expertProb, float extremeProb)
	{
		endless_EasyProb = easyProb;
		endless_NormalProb = normalProb;
		endless_MiddleProb = middleProb;
		endless_HardProb = hardProb;
		endless_ExpertProb = expertProb;
		endless_ExtremeProb = extremeProb;
	}

	/// <summary>
	/// Kept between calls: if a draw lands past every slice, the group chosen on the previous call
	/// is used again.
	/// </summary>
	private GroupData curGroupData;
	private int accumulateSameMovement = 0;

	public RoundData Endless_GetRoundDataAndDelete(int _score)
	{
		int prob = Random.Range(0, 100);

		// Unlike level mode, no name list is consumed here, so endless play can repeat any group
		// without limit.
		if (prob < endless_EasyProb)
		{
			curGroupData = GroupDatasDic["Group_Easy"];
		}
		else if (endless_EasyProb <= prob && prob < endless_EasyProb + endless_NormalProb)
		{
			curGroupData = GroupDatasDic["Group_Normal"];
		}
		else if (endless_EasyProb + endless_NormalProb <= prob && prob < endless_EasyProb + endless_NormalProb + endless_MiddleProb)
		{
			curGroupData = GroupDatasDic["Group_Middle"];
		}
		else if (endless_EasyProb + endless_NormalProb + endless_MiddleProb <= prob && prob < endless_EasyProb + endless_NormalProb + endless_MiddleProb + endless_HardProb)
		{
			curGroupData = GroupDatasDic["Group_Hard"];
		}
		else if (endless_EasyProb + endless_NormalProb + endless_MiddleProb + endless_HardProb <= prob && prob < endless_EasyProb + endless_NormalProb + endless_MiddleProb + endless_HardProb + endless_ExpertProb)
		{
			curGroupData = GroupDatasDic["Group_Expert"];
		}
		else if (endless_EasyProb + endless_NormalProb + endless_MiddleProb + endless_HardProb + endless_ExpertProb <= prob && prob < endless_EasyProb + endless_NormalProb + endless_MiddleProb + endless_HardProb + endless_ExpertProb + endless_ExtremeProb)
		{
			curGroupData = GroupDatasDic["Group_Extreme"];
		}

		FirstVariation _firstVariationType = curGroupData.FirstVariation[Random.Range(0, curGroupData.FirstVariation.Count)];
		SecondVariation _secondVariationType = curGroupData.SecondVariation[Random.Range(0, curGroupData.SecondVariation.Count)];

		if (_firstVariationType == FirstVariation.ChangeNothing)
		{
			accumulateSameMovement++;
			// Every fourth ChangeNothing in a row is forced into ChangeDirection. The counter is
			// not reset then, so with an unbroken run the counts 4, 8, 12 and so on each force a
			// turn.
			if (accumulateSameMovement % 4 == 0)
			{
				_firstVariationType = FirstVariation.ChangeDirection;
			}
		}
		else
		{
			accumulateSameMovement = 0;
		}

		// The same current and next handoff as the level mode, with score 0 restarting from
		// firstRoundData.
		if (_score == 0)
			endless_curRoundData = firstRoundData;
		else
			endless_curRoundData = endless_nextRoundData;

		endless_nextRoundData = BallData(endless_curRoundData, _firstVariationType, _secondVariationType);
		return endless_curRoundData;
	}

	/// <summary>
	/// Returns the round precomputed by the last Endless_GetRoundDataAndDelete call without
	/// changing any state.
	/// </summary>
	public RoundData Endless_GetNextRoundData()
	{
		return endless_nextRoundData;
	}

	public void Endless_ForceSetToLeftFast()
	{
        // Only the current endless round is replaced with the starting settings.
        // endless_nextRoundData is left as it was.
        endless_curRoundData = firstRoundData;
    }
}
