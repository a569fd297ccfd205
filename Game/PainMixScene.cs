/*
 * Shows the result scene of a mix, with one base unit icon and up to five material icons laid out
 * by how many materials were used. Awake runs Create, which finds the icon components by child
 * name, so the icons exist before SetData is called. SetData then shows the base unit, picks which
 * of the five material slots are visible for the material count, fills them in order and switches
 * on the matching particle objects.
 */
using UnityEngine;

public class PainMixScene : WindowBaseUI
{
	/// <summary>
	/// Number of material slots. Create builds exactly this many icons and SetData indexes slots 0
	/// to 4 directly, so it must stay 5 while those layouts are hard-coded.
	/// </summary>
	public const int MAX_MATERIAL_NUM = 5;
	public painThumbiconWindow m_BaseIcon;
	public painThumbiconWindow[] m_MaterialIcons;
	/// <summary>
	/// Create does not fill this, so it has to be assigned elsewhere. It needs at least five
	/// entries because SetData indexes up to 4, and entry i goes with material slot i.
	/// </summary>
	public GameObject[] m_ParticleSystem;

	private painUnitData m_BaseUnitData;
	private painUnitData[] m_MaterialUnitDatas;

	public PainMixScene()
	{

	}

	public override void Awake()
	{
		base.Awake();
		Create();
	}

	public void Create()
	{
		GameObject obj = CommonUtil.SearchGroupChild("objBaseicon", transform);
		obj = CommonUtil.SearchLinkObject("Thumbicon_no_level", "linkThumbicon_no_level", obj.transform);
		m_BaseIcon = obj.GetComponent<painThumbiconWindow>();
		m_MaterialIcons = new painThumbiconWindow[MAX_MATERIAL_NUM];
		for (int i=0; i < MAX_MATERIAL_NUM; i++)
		{
			// Child names are one-based with two digits: i = 0 gives objMaterialicon_01 and i = 4
			// gives objMaterialicon_05.
			obj = CommonUtil.SearchGroupChild("objMaterialicon_" + (i + 1).ToString("00"), transform);
			obj = CommonUtil.SearchLinkObject("Thumbicon_no_level", "linkThumbicon_no_level", obj.transform);
			m_MaterialIcons[i] = obj.GetComponent<painThumbiconWindow>();
		}
	}

	public void SetData(painUnitData baseUnitData, painUnitData[] materialUnitDatas)
	{
		m_BaseUnitData = baseUnitData;
		m_MaterialUnitDatas = materialUnitDatas;

		m_BaseIcon.SetData(new painIconData(m_BaseUnitData));

		// Each count has its own slot arrangement: 1 uses slot 0, 2 uses slots 1 and 4, 3 uses
		// slots 0, 2 and 3, and 4 uses slots 1 to 4. Materials fill the chosen slots in order, and
		// the particle object with the same index is switched on. Particles are never switched off
		// here. An empty array matches no branch, so the material slots stay as they were.
		if (materialUnitDatas.Length == 1)
		{
			m_MaterialIcons[0].gameObject.SetActive(true);
			m_MaterialIcons[1].gameObject.SetActive(false);
			m_MaterialIcons[2].gameObject.SetActive(false);
			m_MaterialIcons[3].gameObject.SetActive(false);
			m_MaterialIcons[4].gameObject.SetActive(false);
			m_MaterialIcons[0].SetData(new painIconData(m_MaterialUnitDatas[0]));
			m_ParticleSystem[0].SetActive(true);
		}
		else if (materialUnitDatas.Length == 2)
		{
			m_MaterialIcons[0].gameObject.SetActive(false);
			m_MaterialIcons[1].gameObject.SetActive(true);
			m_MaterialIcons[2].gameObject.SetActive(false);
			m_MaterialIcons[3].gameObject.SetActive(false);
			m_MaterialIcons[4].gameObject.SetActive(true);
			m_MaterialIcons[1].SetData(new painIconData(m_MaterialUnitDatas[0]));
			m_MaterialIcons[4].SetData(new painIconData(m_MaterialUnitDatas[1]));
			m_ParticleSystem[1].SetActive(true);
			m_ParticleSystem[4].SetActive(true);
		}
		else if (materialUnitDatas.Length == 3)
		{
			m_MaterialIcons[0].gameObject.SetActive(true);
			m_MaterialIcons[1].gameObject.SetActive(false);
			m_MaterialIcons[2].gameObject.SetActive(true);
			m_MaterialIcons[3].gameObject.SetActive(true);
			m_MaterialIcons[4].gameObject.SetActive(false);
			m_MaterialIcons[0].SetData(new painIconData(m_MaterialUnitDatas[0]));
			m_MaterialIcons[2].SetData(new painIconData(m_MaterialUnitDatas[1]));
			m_MaterialIcons[3].SetData(new painIconData(m_MaterialUnitDatas[2]));
			m_ParticleSystem[0].SetActive(true);
			m_ParticleSystem[2].SetActive(true);
			m_ParticleSystem[3].SetActive(true);
		}
		else if (materialUnitDatas.Length == 4)
		{
			m_MaterialIcons[0].gameObject.SetActive(false);
			m_MaterialIcons[1].gameObject.SetActive(true);
			m_MaterialIcons[2].gameObject.SetActive(true);
			m_MaterialIcons[3].gameObject.SetActive(true);
			m_MaterialIcons[4].gameObject.SetActive(true);
			m_MaterialIcons[1].SetData(new painIconData(m_MaterialUnitDatas[0]));
			m_MaterialIcons[2].SetData(new painIconData(m_MaterialUnitDatas[1]));
			m_MaterialIcons[3].SetData(new painIconData(m_MaterialUnitDatas[2]));
			m_MaterialIcons[4].SetData(new painIconData(m_MaterialUnitDatas[3]));
			m_ParticleSystem[1].SetActive(true);
			m_ParticleSystem[2].SetActive(true);
			m_ParticleSystem[3].SetActive(true);
			m_ParticleSystem[4].SetActive(true);
		}
		else if (materialUnitDatas.Length >= 5)
		{
			m_MaterialIcons[0].gameObject.SetActive(true);
			m_MaterialIcons[1].gameObject.SetActive(true);
			m_MaterialIcons[2].gameObject.SetActive(true);
			m_MaterialIcons[3].gameObject.SetActive(true);
			m_MaterialIcons[4].gameObject.SetActive(true);
			m_MaterialIcons[0].SetData(new painIconData(m_MaterialUnitDatas[0]));
			m_MaterialIcons[1].SetData(new painIconData(m_MaterialUnitDatas[1]));
			m_MaterialIcons[2].SetData(new painIconData(m_MaterialUnitDatas[2]));
			m_MaterialIcons[3].SetData(new painIconData(m_MaterialUnitDatas[3]));
			m_MaterialIcons[4].SetData(new painIconData(m_MaterialUnitDatas[4]));
			m_ParticleSystem[0].SetActive(true);
			m_ParticleSystem[1].SetActive(true);
			m_ParticleSystem[2].SetActive(true);
			m_ParticleSystem[3].SetActive(true);
			m_ParticleSystem[4].SetActive(true);
		}
	}
}
