/*
 * Stat kinds, and the three ways a modifier combines: add, add multiplied, and multiply.
 */
using UnityEngine;

public enum StatType
{
    AttackMin,
	AttackMax,
	CriticalProbability,
	CriticalDgPer,
	DoubleCriticalProb,
	CriticalStHit,
	AttackSupport,
};

public enum StatOperator
{
    Add,
    AddMultiplied,
    Multiply
};
