/*
 * Builds one hidden group of line segments for each pay line and then shows or hides those groups
 * by pay-line index. Init starts CreateLines once. CreateLines waits for the end of the frame,
 * reads Slot.payline_table and the reel box positions, and gives each group a random or palette
 * colour. ShowLine turns a group on and returns its colour, and HideAllLines turns every group
 * off. A ShowLine call made before CreateLines finishes finds an empty list, logs a warning and
 * returns white.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlotLines : MonoBehaviour 
{
	public float SpacingPosX = 0.1f;
	public float width = 0.1f;
	public float OffsetLinePosY = 0f;

	[SerializeField, SortingLayer] private string layerName = "Default";
	public int	sortingOrder = 0;
	public Color m_lineColor = Color.white;
	public bool UsingShowLine = true;

	public Material m_lineMaterial;
	public Transform m_lineRoot;

	private bool bInit = false;
	/// <summary>
	/// Holds one parent object per pay line, added in payline_table order, so a pay-line index is
	/// also an index into this list.
	/// </summary>
	private List<GameObject> m_Lines = new List<GameObject>();

	public bool UsingRandomColor;
	
	public Color[] m_ColorPallets;
	private int palletIndex = 0;

    void Awake()
	{
		// Debug.Break only pauses the editor, so Awake still returns and later calls still run
		// without the reference.
		if (null == m_lineRoot)
		{
			Debug.LogError("Not Define Root Line");
			Debug.Break();
		}

		if (null == m_lineMaterial)
		{
			Debug.LogError("Not Define Material");			
			Debug.Break();
		}
	}

	public void Init()
	{
		// The flag stops a second call from starting another CreateLines, which would add a
		// duplicate group for every pay line.
		if (bInit)
		{
			Debug.LogError("Already SlotLines.Init");
			return;
		}
		bInit = true;
		StartCoroutine(CreateLines());
	}

	private void AddLine(Transform parent, Color color, float sx, float sy, float ex, float ey)
	{
		GameObject go = new GameObject("Line");
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		// The child takes the root's layer, so segments are culled and rendered like their parent.
		go.gameObject.layer = parent.gameObject.layer;
		
		LineRenderer line = go.AddComponent<LineRenderer>();
		line.material = m_lineMaterial;
		line.sortingLayerName = layerName;
		line.sortingOrder = sortingOrder;
		line.positionCount = 2;
		line.startWidth = width;
		line.endWidth = width;

		line.startColor = color;
		line.endColor = color;
		// The positions are world coordinates, so the zero local position does not shift the drawn
		// segment.
		line.useWorldSpace = true;
		line.SetPosition(0, new Vector3(sx, sy));
		line.SetPosition(1, new Vector3(ex, ey));
	}

	private IEnumerator CreateLines()
	{
		yield return new WaitForEndOfFrame();


		for (int i = 0; i < Slot.payline_table.Count; i++)
        {
			PayLinesTables payLine = Slot.payline_table[i];
			
			string name = string.Format("Line_{0:000}", i);
			GameObject go = new GameObject(name);
			go.transform.parent = m_lineRoot.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.gameObject.layer = m_lineRoot.gameObject.layer;
			// Each group starts inactive and is turned on only through ShowLine.
			go.gameObject.SetActive(false);

            Color co = Color.white;
            if(UsingRandomColor)
            {
            	// Keeping every channel at 0.2 or above keeps random colours away from black.
            	co = new Color(Random.Range(0.2f, 1f), Random.Range(0.2f, 1f), Random.Range(0.2f, 1f), 1f);
            }
            else
            {
				if(palletIndex >= m_ColorPallets.Length)
				{
					palletIndex = 0;
				}

        		co = m_ColorPallets[palletIndex++];
     		}

			// Visits each pair of neighbouring reels; with 5 reels it runs four times, for pairs
			// (0,1) through (3,4).
			for (int reel_x = 0; reel_x < Slot.Reel.TotalCountReel - 1; reel_x++)
			{
				ReelBox left = UI_SlotFrame.BOX(reel_x);
				ReelBox right = UI_SlotFrame.BOX(reel_x + 1);

				// The pay line gives a row for each reel, and each box's RESULT_BEGIN_LINE is
				// added before GetDrawLinePosition turns that row into a position.
				int right_y = payLine.y(reel_x + 1) + right.RESULT_BEGIN_LINE;
				int left_y = payLine.y(reel_x) + left.RESULT_BEGIN_LINE;

				Vector3 vLeft = left.GetDrawLinePosition(left_y);
				Vector3 vRight = right.GetDrawLinePosition(right_y);
                
                // The first pair adds a lead-in stub of length SpacingPosX to the left of reel 0,
                // and the last pair adds one to the right of the last reel. With exactly 2 reels
                // only the first branch runs, so no right stub is drawn.
                if (reel_x == 0)
                {
                	AddLine(go.transform, co, vLeft.x - SpacingPosX, vLeft.y + OffsetLinePosY, vLeft.x, vLeft.y + OffsetLinePosY);
                }
                else if(reel_x == Slot.Reel.TotalCountReel - 2)
                {
                	AddLine(go.transform, co, vRight.x + SpacingPosX, vRight.y + OffsetLinePosY, vRight.x, vRight.y + OffsetLinePosY);
                }

    			// Every segment, stubs included, is shifted up by OffsetLinePosY.
    			AddLine(go.transform, co, vLeft.x, vLeft.y + OffsetLinePosY, vRight.x, vRight.y + OffsetLinePosY);                
    		}

    		m_Lines.Add(go);
    	}
	}

	public void HideAllLines()
    {
        for (int i = 0; i < m_Lines.Count; i++)
        {   
            if (m_Lines[i].activeSelf)
            {
                m_Lines[i].SetActive(false);
            }
        }
    }

	public Color ShowLine(int index)
	{
		Color linecolor = Color.white;
		
		// When showing is disabled, no group is activated and white is returned.
		if(UsingShowLine == false)
			return Color.white;

        if (index < 0 || index >= m_Lines.Count)
        {
            Debug.LogWarning("Is Not Create Line or Createing Line (WaitForEndOfFrame)");
        	return Color.white;
		}

		m_Lines[index].SetActive(true);
		// All segments in a group share one colour, so the last renderer's endColor is the group
		// colour; a group with no segments returns white.
		foreach(var item in m_Lines[index].GetComponentsInChildren<LineRenderer>())
		{
			linecolor = item.endColor;
		}
		return linecolor;
	}

   
}
