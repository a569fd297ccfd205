/*
 * Thin wrapper that forwards step, run, damage and magic states to the Animator on the same
 * object. Start finds the Animator and sets layers 1 to 4 to full weight. Every setter writes a
 * single parameter and needs Start to have run first.
 */
using UnityEngine;

public class WitchAnimator : MonoBehaviour
{
	/// <summary>
	/// Layer indices of the Animator; they are used only for the weights set in Start.
	/// </summary>
	const int Move    = 1;
	const int Step  = 2;
	const int Hurts = 3;
	const int Charge   = 4;

	// メンバ変数格納用の変数
	Animator animator = null;

	// ゲーム開始直前に１度だけ実行される処理
	void Start ()
	{
		// 同一オブジェクトの Animator コンポーネントを
		// メンバ変数に格納しておく
		animator = GetComponent <Animator> ();

		// レイヤーの適用率を設定
		animator.SetLayerWeight (Move, 1);
		animator.SetLayerWeight (Step, 1);
		animator.SetLayerWeight (Hurts, 1);
		animator.SetLayerWeight (Charge, 1);
	}
	/// <summary>
	/// Front, right and left steps take floats, while the back step and all later setters take
	/// bools, so the controller's parameters must have these types.
	/// </summary>
	public void StepFront(float Step_F)
	{animator.SetFloat("Step_F",Step_F);}

	public void StepRight(float Step_R)
	{animator.SetFloat("Step_R",Step_R);}

	public void StepLeft(float Step_L)
	{animator.SetFloat("Step_L",Step_L);}

	public void StepBack(bool Step_B)
	{animator.SetBool("Step_B",Step_B);}

	public void RunFront(bool Run_F)
	{animator.SetBool("Run_F",Run_F);}

	public void RunRight(bool Run_R)
	{animator.SetBool("Run_R",Run_R);}

	public void RunLeft(bool Run_L)
	{animator.SetBool("Run_L",Run_L);}

	public void Damage(bool damage)
	{animator.SetBool("Damage",damage);}

	public void Down(bool down)
	{animator.SetBool("Down",down);}

	public void MagicCharge(bool charge)
	{animator.SetBool("ChargeNow",charge);}

	public void MagicEmpty(bool empty)
	{animator.SetBool("MagicEmpty",empty);}
}
