/*
 * Flags locators whose local position or rotation changes and lists them on screen.
 * SearchTransform walks a hierarchy, adds this component to every transform whose name contains
 * the suffix, and labels it with the parent's Animator controller name or else the parent's name.
 * Update compares the local pose with the previous frame. On the first change of each kind it
 * records how many flags all instances already hold, and OnGUI uses that count to give each
 * message its own row.
 */
using UnityEngine;

public class debugLocatorCheck : MonoBehaviour {
    public static Rect DispRect = new Rect(10, 10, 300, 20);
    public static string Suffix = "AC_";
    enum CheckType
    {
        Position,
        Rotation,
        Max
    }

    public static void AddComponrnt(Transform iParent)
    {
    }
    private static void SearchTransform(string iSuffix, Transform iTrans, Transform iParent)
    {
        // iTrans itself is checked as well as its descendants, and the walk goes on below a match,
        // so nested matches each get a component.
        if (iTrans.name.Contains(iSuffix))
        {
            Animator anim = iParent.gameObject.GetComponent<Animator>();
            string parentName = iParent.name;
            if (anim != null && anim.runtimeAnimatorController != null)
            {
                parentName = anim.runtimeAnimatorController.name;
            }
            debugLocatorCheck check = iTrans.gameObject.AddComponent<debugLocatorCheck>();
            check.SetUp(parentName, iTrans.name);
        }

        for (int i = 0; i < iTrans.childCount; i++)
        {
            SearchTransform(iSuffix, iTrans.GetChild(i), iParent);
        }
    }
    private bool[] mCheckFlags;
    private int[] mShiftCounts;

    private Vector3 mOldPostion;
    private Quaternion mOldRotation;
    private string mParentName;
    private string mMyName; 

    void Awake()
    {
        // One slot per CheckType before Max, so Position and Rotation index both arrays.
        mCheckFlags = new bool[(int)CheckType.Max];
        mShiftCounts = new int[(int)CheckType.Max];
        mOldPostion = this.transform.localPosition;
        mOldRotation = this.transform.localRotation;

        Destroy(this);
    }
    void SetUp(string iParentName,string iMyName)
    {
        mParentName = iParentName;
        mMyName = iMyName;
    }

    void Update()
    {
        if (mOldPostion != this.transform.localPosition)
        {
            // The row is taken only once, so a locator keeps its row even if it changes again.
            if (!mCheckFlags[(int)CheckType.Position])
            {
                mShiftCounts[(int)CheckType.Position] = GetFailedLocatorCheckNum();
            }
            mCheckFlags[(int)CheckType.Position] = true;
        }
        if (mOldRotation != this.transform.localRotation)
        {
            if (!mCheckFlags[(int)CheckType.Rotation])
            {
                mShiftCounts[(int)CheckType.Rotation] = GetFailedLocatorCheckNum();
            }
            mCheckFlags[(int)CheckType.Rotation] = true;
        }

        mOldPostion = this.transform.localPosition;
        mOldRotation = this.transform.localRotation;
    }

    private static int GetFailedLocatorCheckNum()
    {
        debugLocatorCheck[] locators = FindObjectsOfType<debugLocatorCheck>();
        if (locators != null)
        {
            int count = 0;
            foreach (debugLocatorCheck l in locators)
            {
                count += l.GetFailedCount();
            }
            return count;
        }

        return 0;
    }

    private int GetFailedCount()
    {
        int count = 0;
        foreach (bool f in mCheckFlags)
        {
            if (f)
            {
                count++;
            }
        }
        return count;
    }

    public void OnGUI()
    {
        for (int i = 0; i < (int)CheckType.Max; i++)
        {
            if (mCheckFlags[i])
            {
                Rect r = DispRect;
                // Rows are 25 pixels apart: the first flag raised gets 0 and sits at y 10, the
                // second gets 1 and sits at y 35.
                r.y += 25 * mShiftCounts[i];
                string str = string.Format("{0} : {1} : {2}", mParentName, (CheckType)i, mMyName);
                GUI.Box(r, string.Empty);
                GUI.Label(r, str);
            }
        }
    }
}
