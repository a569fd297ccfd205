/*
 * Holds the runtime tuning values that the computer-controlled agents read. It is filled by
 * scaling the integer fields of AgentParameterData by one hundredth.
 */
using UnityEngine;

public class AgentParameter
{
	public float nearDistance;
	public float farDistance = 25f;
	public float goodDistance = 12f;
	public float moveInterval = 0.3f;
	public float moveRate = 0.15f;
	public float attackInterval = 0.2f;
	public float attackRate = 0.1f;
	public float precisionAttackRate = 0.2f;
	public float evadeInterval = 0.2f;
	public float evadeRate = 0.2f;
	public float evadeRadius = 5f;
	public float projectileEvadeRadius = 12f;
	public float justEvadeRate = 0.1f;

	/// <summary>
	/// Each field becomes its data value times 0.01. For example, farDistance 2500 becomes 25 and
	/// moveInterval 30 becomes 0.3 seconds, which is why the field defaults here equal the scaled
	/// data defaults.
	/// </summary>
	public void SetParameter( AgentParameterData param )
	{
		nearDistance = param.nearDistance * 0.01f;
		farDistance = param.farDistance * 0.01f;
		goodDistance = param.goodDistance * 0.01f;
		moveInterval = param.moveInterval * 0.01f;
		moveRate = param.moveRate * 0.01f;
		attackInterval = param.attackInterval * 0.01f;
		attackRate = param.attackRate * 0.01f;
		precisionAttackRate = param.precisionAttackRate * 0.01f;
		evadeInterval = param.evadeInterval * 0.01f;
		evadeRate = param.evadeRate * 0.01f;
		evadeRadius = param.evadeRadius * 0.01f;
		projectileEvadeRadius = param.projectileEvadeRadius * 0.01f;
		justEvadeRate = param.justEvadeRate * 0.01f;
	}
}
