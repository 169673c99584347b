/*
 * Lists the BGM and SE tags; each enum starts at NONE = -1, so the first real tag has value 0 and
 * the rest count up from there.
 */
using UnityEngine;

//*****BGM動的付与情報*****
//未定義時は-1を帰属予定

// BGM動的付与リスト
public enum BGM_TAG : int
{
	NONE=-1,
	Title,
	StageSelect,
	Battle_1,
}

// SE動的付与リスト
public enum SE_TAG : int
{
	NONE=-1,
	Button,
	MonsterShout,
	AddGold,
	MonsterSet,
	MonsterTrush,
	MonsterStart,
	MonsterLvUp,
	MonsterDeath,
	NPC_ATK,
	NPC_BREAK,
	Magic_Fire,
	Magic_Rock,
	GameOver,
	GameClear,
	Damage,
	MonsterAttack,
	NumCounter
}
