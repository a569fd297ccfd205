/*
 * Holds one inspector-assigned title label and has no behaviour of its own.
 */
using UnityEngine;


public class UIBattleStartTelop : MonoBehaviour
{

	public UILabel m_labelTitle;
}
