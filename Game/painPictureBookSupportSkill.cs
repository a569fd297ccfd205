/*
 * Fills a title label and a description label from two strings.
 */
using UnityEngine;

public class painPictureBookSupportSkill : MonoBehaviour {
	public UILabel	Title;
	public UILabel	Description;

	public void SetData(string iTitle, string iDescription)
	{
		Title.text = iTitle;
		Description.text = iDescription;
	}
}
