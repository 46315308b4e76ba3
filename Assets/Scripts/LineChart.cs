/*
 * Builds 3D line, wall and stacked charts from the cell selection held in GUITable's static
 * fields, and removes them when that state changes. Update polls the active tab, chart type, style
 * and orientation each frame. Any change clears the drawn lines, and a missing chart of type 2 or
 * 3 starts the BuildLines coroutine. BuildLines first calls ValidateSelection, which fills the
 * maxValue and totals fields it reads. It then instantiates one refLine copy per series, passes
 * the values to LineDrawer.DrawLine3D, and registers a label and the object with graphChart.
 * ClearLines destroys every object tagged LineDraw and resets this transform and the pivot.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using System.Collections;

/// <summary>
/// Cells are read from GUITable.cellData as a column-major array with 1-based row and column
/// numbers: column c, row r sits at maxRows*(c-1)+r-1, so with maxRows 10, column 2 row 3 is index
/// 12. In vertical mode each column is one series and its rows are the points; otherwise each row
/// is a series.
/// </summary>
[Serializable]
// Logic for 3D Line Charts
public class LineChart : MonoBehaviour
{
	// Components
	public GameObject refLine;
	/// <summary>
	/// Lifted 3.5 units in y after a chart is built, and returned to zero by ClearLines.
	/// </summary>
	public Transform pivot;
	/// <summary>
	/// Receives one label through AddGUIField and one instantiated line through AddObject for each
	/// series drawn.
	/// </summary>
	public GUIGraph graphChart;
	
	// Private variables
	private Transform myTransform;
	private GameObject intLine;
	private GameObject[] lines;
	private string tempStr;
	/// <summary>
	/// Set true as soon as BuildLines starts, so Update does not start it again next frame. It also
	/// stays true after an invalid selection, so the warning appears once rather than every frame.
	/// </summary>
	private bool imActive;
	private bool isSelectionValid; // Style check
	private bool isVertical;
	/// <summary>
	/// Loop counter shared by BuildLines, ValidateSelection and ClearLines. BuildLines can reuse it
	/// only because it calls ValidateSelection before its own loops begin.
	/// </summary>
	private int i;
	/// <summary>
	/// Number used in generated "Data-n" labels. It counts series actually drawn, so a skipped name
	/// column takes no number.
	/// </summary>
	private int indexStr;
	private int currentType; // Chart type check
	private int currentStyle; // Chart style check
	/// <summary>
	/// Depth slot of the next unstacked series; each series sits 1.5 units behind the previous one.
	/// </summary>
	private int indexZ;
	/// <summary>
	/// Largest series total from ValidateSelection, or the largest single cell for custom
	/// selections. It starts at 0, so all-negative data leaves it at 0.
	/// </summary>
	private float maxValue; // Scaling
	/// <summary>
	/// Per-point totals, indexed by offset from firstRow in vertical mode or from firstCol
	/// otherwise, with the header slot included.
	/// </summary>
	private float[] totalValues; // Normalization
	private float[] totalValues2; // Verticalization
	/// <summary>
	/// Running top of the stack, one entry per point; each stacked series is added onto it and then
	/// replaces it.
	/// </summary>
	private float[] oldValues; // Stacked
	
	public void Start ()
	{
		myTransform = transform;
	}
	
	// Keep checking if chart style or type changed. Also check if selection is active
	public void Update ()
	{
		// Leaving the chart tab drops the lines and graph data once, then does nothing until the
		// tab is shown again.
		if (GUITable.selectedOption != 1) // Chart table not active
		{
			if (imActive)
			{
				imActive = false;
				ClearLines ();
				graphChart.ResetGraph ();
			}
		}
		else // Chart table active
		{
			// Check if style changed
			if (currentStyle != GUITable.graphStyle)
			{
				// Marking the chart inactive here lets the check below rebuild it on this same
				// frame.
				imActive = false;
				currentStyle = GUITable.graphStyle;
				ClearLines ();
			}
			// Check if type changed
			if (currentType != GUITable.graphType)
			{
				imActive = false;
				currentType = GUITable.graphType;
				ClearLines ();
			}
			// Check if H/V changed
			if (isVertical != GUITable.isVertical)
			{
				imActive = false;
				isVertical = GUITable.isVertical;
				ClearLines ();
			}
	    	// Only types 2 and 3 are drawn by this component; any other type removes what it drew.
	    	if (GUITable.graphType == 2 || GUITable.graphType == 3) // Line type or using style on pie
	    	{
				if (!imActive) // Not instantited yet
				{
					// Unity runs the coroutine up to its first yield during this call, so imActive
					// is already true when it returns.
					StartCoroutine(BuildLines()); // Create Line
				}
			}
			else // Neither or more than one selection
			{
				if (imActive)
				{
					imActive = false;
					ClearLines (); // Remove active instances
				}
			}	
		}
	}
	
	/// <summary>
	/// Draws the whole chart in one pass, then waits a frame before raising the pivot. Type 2, and
	/// type 3 with style 0, draw unstacked lines spaced in depth. Style 1 stacks values scaled by
	/// maxValue. Any other style stacks values normalised per point, so the top series ends at 1.
	/// </summary>
	public virtual IEnumerator BuildLines () // Normal/Count charting
	{
		int j;
		graphChart.ResetGraph (); // Clear current data
		imActive = true; // We are currently displaying a chart
		ValidateSelection (); // Style check
		indexStr = 0; // Build current labels on z-axis
		// An invalid selection draws nothing but leaves imActive true; a change of tab, type,
		// style or orientation clears it.
		if (!isSelectionValid)
		{
			GUITable.dialogs.SetWarnMessage ("Error while looking for data to chart. Please go to the Data tab and verify titles and numbers. Then select the area to chart before going to the Chart tab. Some charts do not accept multi dimensional data.", Dialogs.MessageButtons.Ok);
			yield break;
		}
		// Holds one series at a time: it is cleared before each series and converted to float[]
		// for LineDrawer. After the loops it still holds the last series, whose length sets the x
		// offset.
		var baseLine = new UnityScript.Lang.Array();
		if (GUITable.graphType == 2) // Draw lines
		{
			// A custom selection becomes a single series, made of the selected cells in storage
			// order and labelled "Data".
			if (GUITable.isCustomSelection)
			{
				baseLine.Clear ();
				for (i = 0; i < GUITable.cellData.Length; i+=1)
				{
					if (GUITable.cellsSelected[i])
					{
						baseLine.Add (UnityBuiltins.parseFloat(GUITable.cellData[i]));
					}
				}
				intLine = (GameObject)Instantiate(refLine, Vector3.zero, Quaternion.identity);
				// Make sure to adjust and validate selection so it is the same for all behaviors
				intLine.transform.parent = myTransform;
				intLine.GetComponent<LineDrawer>().StartCoroutine(intLine.GetComponent<LineDrawer>().DrawLine3D((float[])baseLine.ToBuiltin(typeof(float)), new float[0], maxValue, 0f)); // No old values or custom z required.
				tempStr = "Data";
				graphChart.AddGUIField (tempStr);
				graphChart.AddObject (intLine);
				// Shifts the chart left by one less than the point count, so five points give x =
				// -4.
				myTransform.localPosition = new Vector3(-UnityBuiltins.parseFloat(baseLine.length - 1), 0f, 0f); // Center, by default
			}
			else
			{
				if (isVertical)
				{
					indexZ = 0;
					for (i = GUITable.firstCol; i <= GUITable.lastCol; i+= 1)
					{	
						// A generated label is needed only when the first row holds no series
						// names; the name column itself gets none.
						if (!GUITable.firstRowHasNames)
						{
							tempStr = "Data-" + indexStr.ToString();
							if (i != GUITable.firstCol || !GUITable.firstColumnHasNames)
							{
								graphChart.AddGUIField (tempStr);
							}		
						}
						baseLine.Clear ();
						for (j = GUITable.firstRow; j <= GUITable.lastRow; j+=1)
						{
							// With a named first row, the header cell of each column becomes that
							// series' label instead of a value.
							if (j == GUITable.firstRow && GUITable.firstRowHasNames)
							{
								if (i == GUITable.firstCol && GUITable.firstColumnHasNames)
								{
									// A cell that is both in the header row and in the name column
									// marks a column of names, which is skipped without drawing.
									indexStr -= 1;
									break;
								}
								else graphChart.AddGUIField (GUITable.cellData[GUITable.maxRows*(i-1)+j-1]);
							}
							else
							{
								// Without a header row, the name column is caught on its first
								// data cell. baseLine stays empty, so the check below skips the
								// column.
								if (!GUITable.firstRowHasNames && i == GUITable.firstCol && GUITable.firstColumnHasNames) break;
								baseLine.Add (UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows*(i-1)+j-1]));						
							}
						}
						// Skipped columns draw no line and advance neither indexStr nor indexZ.
						if (baseLine.length == 0) continue;
						indexStr += 1;
						intLine = (GameObject)Instantiate(refLine, Vector3.zero, Quaternion.identity);
						intLine.transform.parent = myTransform;
						intLine.GetComponent<LineDrawer>().StartCoroutine(intLine.GetComponent<LineDrawer>().DrawLine3D((float[])baseLine.ToBuiltin(typeof(float)), new float[0], maxValue, indexZ*1.5f)); // No old values
						graphChart.AddObject (intLine);
						indexZ += 1;
					}
					// Centres depth: three series at z 0, 1.5 and 3 give -(3-1)*0.75 = -1.5, which
					// puts the middle series at z 0.
					myTransform.localPosition = new Vector3(-UnityBuiltins.parseFloat(baseLine.length - 1), 0f, -UnityBuiltins.parseFloat(indexZ - 1)*0.75f);
				}
				else // No problem, just make sure this does not change selection
				{
					indexZ = 0;
					// Mirror of the vertical loop: rows are series and columns are points, so the
					// cell index becomes maxRows*(j-1)+(i-1).
					for (i = GUITable.firstRow; i <= GUITable.lastRow; i+= 1)
					{	
						if (!GUITable.firstColumnHasNames)
						{
							tempStr = "Data-" + indexStr.ToString();
							if (i != GUITable.firstRow || !GUITable.firstRowHasNames)
							{
								graphChart.AddGUIField (tempStr);
							}
						}
						baseLine.Clear ();
						for (j = GUITable.firstCol; j <= GUITable.lastCol; j+=1)
						{
							// In this orientation the first column supplies each row's label when
							// it holds names.
							if (j == GUITable.firstCol && GUITable.firstColumnHasNames)
							{
								if (i == GUITable.firstRow && GUITable.firstRowHasNames)
								{
									indexStr -= 1;
									break;
								}
								else graphChart.AddGUIField (GUITable.cellData[GUITable.maxRows*(j-1)+(i-1)]);
							}
							else
							{
								if (!GUITable.firstColumnHasNames && i == GUITable.firstRow && GUITable.firstRowHasNames) break;
								baseLine.Add (UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows*(j-1)+(i-1)]));						
							}
						}
						if (baseLine.length == 0) continue;
						indexStr += 1;
						intLine = (GameObject)Instantiate(refLine, Vector3.zero, Quaternion.identity);
						intLine.transform.parent = myTransform;
						intLine.GetComponent<LineDrawer>().StartCoroutine(intLine.GetComponent<LineDrawer>().DrawLine3D((float[])baseLine.ToBuiltin(typeof(float)), new float[0], maxValue, indexZ*1.5f)); // No old values
						graphChart.AddObject (intLine);
						indexZ += 1;
					}
					myTransform.localPosition = new Vector3(-UnityBuiltins.parseFloat(baseLine.length - 1), 0f, -UnityBuiltins.parseFloat(indexZ - 1)*0.75f);
				}
			}
		}
		else if (GUITable.graphType == 3 && GUITable.graphStyle == 0) // 3D Area no style (wall)
		{
			// The wall style is built exactly like the type 2 lines: same series, labels, depth
			// spacing and centring.
			if (GUITable.isCustomSelection)
			{
				baseLine.Clear ();
				for (i = 0; i < GUITable.cellData.Length; i+=1)
				{
					if (GUITable.cellsSelected[i])
					{
						baseLine.Add (UnityBuiltins.parseFloat(GUITable.cellData[i]));
					}
				}
				intLine = (GameObject)Instantiate(refLine, Vector3.zero, Quaternion.identity);
				intLine.transform.parent = myTransform;
				tempStr = "Data";
				graphChart.AddGUIField (tempStr);
				intLine.GetComponent<LineDrawer>().StartCoroutine(intLine.GetComponent<LineDrawer>().DrawLine3D((float[])baseLine.ToBuiltin(typeof(float)), new float[0], maxValue, 0f)); // No old values or custom z required.
				graphChart.AddObject (intLine);
				myTransform.localPosition = new Vector3(-UnityBuiltins.parseFloat(baseLine.length - 1), 0f, 0f); // Center, by default
			}
			else
			{
				if (isVertical)
				{
					indexZ = 0;
					for (i = GUITable.firstCol; i <= GUITable.lastCol; i+= 1)
					{	
						if (!GUITable.firstRowHasNames)
						{
							tempStr = "Data-" + indexStr.ToString();
							if (i != GUITable.firstCol || !GUITable.firstColumnHasNames)
							{
								graphChart.AddGUIField (tempStr);
							}
						}
						baseLine.Clear ();
						for (j = GUITable.firstRow; j <= GUITable.lastRow; j+=1)
						{
							if (j == GUITable.firstRow && GUITable.firstRowHasNames)
							{
								if (i == GUITable.firstCol && GUITable.firstColumnHasNames)
								{
									indexStr -= 1;
									break;
								}
								else graphChart.AddGUIField (GUITable.cellData[GUITable.maxRows*(i-1)+j-1]);
							}
							else
							{
								if (!GUITable.firstRowHasNames && i == GUITable.firstCol && GUITable.firstColumnHasNames) break;
								baseLine.Add (UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows*(i-1)+j-1]));						
							}
						}
						if (baseLine.length == 0) continue;
						indexStr += 1;
						intLine = (GameObject)Instantiate(refLine, Vector3.zero, Quaternion.identity);
						intLine.transform.parent = myTransform;
						intLine.GetComponent<LineDrawer>().StartCoroutine(intLine.GetComponent<LineDrawer>().DrawLine3D((float[])baseLine.ToBuiltin(typeof(float)), new float[0], maxValue, indexZ*1.5f)); // No old values
						graphChart.AddObject (intLine);
						indexZ += 1;
					}
					myTransform.localPosition = new Vector3(-UnityBuiltins.parseFloat(baseLine.length - 1), 0f, -UnityBuiltins.parseFloat(indexZ - 1)*0.75f);
				}
				else
				{
					indexZ = 0;
					for (i = GUITable.firstRow; i <= GUITable.lastRow; i+= 1)
					{	
						if (!GUITable.firstColumnHasNames)
						{
							tempStr = "Data-" + indexStr.ToString();
							if (i != GUITable.firstRow || !GUITable.firstRowHasNames)
							{
								graphChart.AddGUIField (tempStr);
							}
						}
						baseLine.Clear ();
						for (j = GUITable.firstCol; j <= GUITable.lastCol; j+=1)
						{
							if (j == GUITable.firstCol && GUITable.firstColumnHasNames)
							{
								if (i == GUITable.firstRow && GUITable.firstRowHasNames)
								{
									indexStr -= 1;
									break;
								}
								else graphChart.AddGUIField (GUITable.cellData[GUITable.maxRows*(j-1)+(i-1)]);
							}
							else
							{
								if (!GUITable.firstColumnHasNames && i == GUITable.firstRow && GUITable.firstRowHasNames) break;
								baseLine.Add (UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows*(j-1)+(i-1)]));						
							}
						}
						if (baseLine.length == 0) continue;
						indexStr += 1;
						intLine = (GameObject)Instantiate(refLine, Vector3.zero, Quaternion.identity);
						intLine.transform.parent = myTransform;
						intLine.GetComponent<LineDrawer>().StartCoroutine(intLine.GetComponent<LineDrawer>().DrawLine3D((float[])baseLine.ToBuiltin(typeof(float)), new float[0], maxValue, indexZ*1.5f)); // No old values
						graphChart.AddObject (intLine);
						indexZ += 1;
					}
					myTransform.localPosition = new Vector3(-UnityBuiltins.parseFloat(baseLine.length - 1), 0f, -UnityBuiltins.parseFloat(indexZ - 1)*0.75f);
				}
			}
		}
		else if (GUITable.graphStyle == 1) // Stacked
		{
			// Stacked style. It is reached only for type 3, because type 2 is handled above. A
			// custom selection is one series stacked on an all-zero base.
			if (GUITable.isCustomSelection)
			{
				baseLine.Clear ();
				for (i = 0; i < GUITable.cellData.Length; i+=1)
				{
					if (GUITable.cellsSelected[i])
					{
						baseLine.Add (UnityBuiltins.parseFloat(GUITable.cellData[i]));
					}
				}
				intLine = (GameObject)Instantiate(refLine, Vector3.zero, Quaternion.identity);
				// Make sure to adjust and validate selection so it is the same for all behaviors
				intLine.transform.parent = myTransform;
				intLine.GetComponent<LineDrawer>().StartCoroutine(intLine.GetComponent<LineDrawer>().DrawLine3D((float[])baseLine.ToBuiltin(typeof(float)), new float[baseLine.length], maxValue, 0f)); // Stacks on zeros; no custom z required.
				tempStr = "Data";
				graphChart.AddGUIField (tempStr);
				graphChart.AddObject (intLine);
			}
			else
			{
				if (isVertical)
				{
					indexZ = 0;
					// Starts as zeros with one slot per row in the range, header row included.
					// After the first series it is replaced by that series, which has no header
					// slot, so the index below subtracts one when the first row holds names.
					oldValues = new float[GUITable.lastRow-GUITable.firstRow+1];
					for (i = GUITable.firstCol; i <= GUITable.lastCol; i+=1)
					{	
						if (!GUITable.firstRowHasNames)
						{
							tempStr = "Data-" + indexStr.ToString();
							if (i != GUITable.firstCol || !GUITable.firstColumnHasNames)
							{
								graphChart.AddGUIField (tempStr);
							}
						}
						baseLine.Clear ();
						for (j = GUITable.firstRow; j <= GUITable.lastRow; j+=1)
						{
							if (j == GUITable.firstRow && GUITable.firstRowHasNames)
							{
								if (i == GUITable.firstCol && GUITable.firstColumnHasNames)
								{
									indexStr -= 1;
									break;
								}
								else graphChart.AddGUIField (GUITable.cellData[GUITable.maxRows*(i-1)+j-1]);
							}
							else
							{
								if (!GUITable.firstRowHasNames && i == GUITable.firstCol && GUITable.firstColumnHasNames) break;
								// Each value is scaled by 2/maxValue and added to the stack height
								// at that point: with maxValue 20, a cell of 5 over a height of
								// 0.5 becomes 1.0.
								baseLine.Add (2f*UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows*(i-1)+j-1])/maxValue+oldValues[j-GUITable.firstRow-(GUITable.firstRowHasNames?1:0)]);						
							}
						}
						if (baseLine.length == 0) continue;
						indexStr += 1;
						intLine = (GameObject)Instantiate(refLine, Vector3.zero, Quaternion.identity);
						intLine.transform.parent = myTransform;
						// Values are already scaled, so the scale is 1 and z is 0. The previous
						// top is passed as this line's base, so every stacked series shares one
						// depth plane.
						intLine.GetComponent<LineDrawer>().StartCoroutine(intLine.GetComponent<LineDrawer>().DrawLine3D((float[])baseLine.ToBuiltin(typeof(float)), oldValues, 1f, 0f));
						graphChart.AddObject (intLine);
						// The new top becomes the base for the next series.
						oldValues = (float[])baseLine.ToBuiltin(typeof(float));
					}
				}
				else // No problem, just make sure this does not change selection
				{
					indexZ = 0;
					// Horizontal stacking: one zero slot per column, with the same header offset
					// rule applied to columns.
					oldValues = new float[GUITable.lastCol-GUITable.firstCol+1];
					for (i = GUITable.firstRow; i <= GUITable.lastRow; i+= 1)
					{	
						if (!GUITable.firstColumnHasNames)
						{
							tempStr = "Data-" + indexStr.ToString();
							if (i != GUITable.firstRow || !GUITable.firstRowHasNames)
							{
								graphChart.AddGUIField (tempStr);
							}
						}
						baseLine.Clear ();
						for (j = GUITable.firstCol; j <= GUITable.lastCol; j+=1)
						{
							if (j == GUITable.firstCol && GUITable.firstColumnHasNames)
							{
								if (i == GUITable.firstRow && GUITable.firstRowHasNames)
								{
									indexStr -= 1;
									break;
								}
								else graphChart.AddGUIField (GUITable.cellData[GUITable.maxRows*(j-1)+(i-1)]);
							}
							else
							{
								if (!GUITable.firstColumnHasNames && i == GUITable.firstRow && GUITable.firstRowHasNames) break;
								baseLine.Add (2f*UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows*(j-1)+(i-1)])/maxValue+oldValues[j-GUITable.firstCol-(GUITable.firstColumnHasNames?1:0)]);						
							}
						}
						if (baseLine.length == 0) continue;
						indexStr += 1;
						intLine = (GameObject)Instantiate(refLine, Vector3.zero, Quaternion.identity);
						intLine.transform.parent = myTransform;
						intLine.GetComponent<LineDrawer>().StartCoroutine(intLine.GetComponent<LineDrawer>().DrawLine3D((float[])baseLine.ToBuiltin(typeof(float)), oldValues, 1f, 0f));
						graphChart.AddObject (intLine);
						oldValues = (float[])baseLine.ToBuiltin(typeof(float));
					}
				}
			}
			// Stacked charts are centred only in x, since all series sit at z 0.
			myTransform.localPosition = new Vector3(-UnityBuiltins.parseFloat(baseLine.length - 1), 0f, 0f);
		}
		else // Custom or Line-graph 3D 
		{
			// Any other style on type 3 draws a 100% stacked chart: each value is divided by the
			// total of its point across all series.
			if (GUITable.isCustomSelection)
			{
				baseLine.Clear ();
				for (i = 0; i < GUITable.cellData.Length; i+=1)
				{
					if (GUITable.cellsSelected[i])
					{
						baseLine.Add (UnityBuiltins.parseFloat(GUITable.cellData[i]));
					}
				}
				intLine = (GameObject)Instantiate(refLine, Vector3.zero, Quaternion.identity);
				intLine.transform.parent = myTransform;
				tempStr = "Data";
				graphChart.AddGUIField (tempStr);
				intLine.GetComponent<LineDrawer>().StartCoroutine(intLine.GetComponent<LineDrawer>().DrawLine3D((float[])baseLine.ToBuiltin(typeof(float)), new float[baseLine.length], maxValue, 0f)); // Stacks on zeros; no custom z required.
				graphChart.AddObject (intLine);
			}
			else
			{
				if (isVertical)
				{
					indexZ = 0;
					oldValues = new float[GUITable.lastRow-GUITable.firstRow+1];
					for (i = GUITable.firstCol; i <= GUITable.lastCol; i+=1)
					{	
						if (!GUITable.firstRowHasNames)
						{
							tempStr = "Data-" + indexStr.ToString();
							if (i != GUITable.firstCol || !GUITable.firstColumnHasNames)
							{
								graphChart.AddGUIField (tempStr);
							}
						}
						baseLine.Clear ();
						for (j = GUITable.firstRow; j <= GUITable.lastRow; j+=1)
						{
							if (j == GUITable.firstRow && GUITable.firstRowHasNames)
							{
								if (i == GUITable.firstCol && GUITable.firstColumnHasNames)
								{
									indexStr -= 1;
									break;
								}
								else graphChart.AddGUIField (GUITable.cellData[GUITable.maxRows*(i-1)+j-1]);
							}
							else
							{
								if (!GUITable.firstRowHasNames && i == GUITable.firstCol && GUITable.firstColumnHasNames) break;
								// totalValues keeps the header slot, so unlike oldValues it is
								// indexed without the header offset. Values 2, 3 and 5 at one
								// point total 10, giving successive tops of 0.2, 0.5 and 1.0.
								baseLine.Add (UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows*(i-1)+j-1])/totalValues[j-GUITable.firstRow]+oldValues[j-GUITable.firstRow-(GUITable.firstRowHasNames?1:0)]);						
							}
						}
						if (baseLine.length == 0) continue;
						indexStr += 1;
						intLine = (GameObject)Instantiate(refLine, Vector3.zero, Quaternion.identity);
						intLine.transform.parent = myTransform;
						intLine.GetComponent<LineDrawer>().StartCoroutine(intLine.GetComponent<LineDrawer>().DrawLine3D((float[])baseLine.ToBuiltin(typeof(float)), oldValues, 1f, 0f));
						graphChart.AddObject (intLine);
						oldValues = (float[])baseLine.ToBuiltin(typeof(float));
					}
				}
				else // No problem, just make sure this does not change selection
				{
					indexZ = 0;
					oldValues = new float[GUITable.lastCol-GUITable.firstCol+1];
					for (i = GUITable.firstRow; i <= GUITable.lastRow; i+= 1)
					{	
						if (!GUITable.firstColumnHasNames)
						{
							tempStr = "Data-" + indexStr.ToString();
							if (i != GUITable.firstRow || !GUITable.firstRowHasNames)
							{
								graphChart.AddGUIField (tempStr);
							}
						}
						baseLine.Clear ();
						for (j = GUITable.firstCol; j <= GUITable.lastCol; j+=1)
						{
							if (j == GUITable.firstCol && GUITable.firstColumnHasNames)
							{
								if (i == GUITable.firstRow && GUITable.firstRowHasNames)
								{
									indexStr -= 1;
									break;
								}
								else graphChart.AddGUIField (GUITable.cellData[GUITable.maxRows*(j-1)+(i-1)]);
							}
							else
							{
								if (!GUITable.firstColumnHasNames && i == GUITable.firstRow && GUITable.firstRowHasNames) break;
								// Same normalisation per column; each column's stack reaches 1
								// once every row is drawn.
								baseLine.Add (UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows*(j-1)+(i-1)])/totalValues[j-GUITable.firstCol]+oldValues[j-GUITable.firstCol-(GUITable.firstColumnHasNames?1:0)]);						
							}
						}
						if (baseLine.length == 0) continue;
						indexStr += 1;
						intLine = (GameObject)Instantiate(refLine, Vector3.zero, Quaternion.identity);
						intLine.transform.parent = myTransform;
						intLine.GetComponent<LineDrawer>().StartCoroutine(intLine.GetComponent<LineDrawer>().DrawLine3D((float[])baseLine.ToBuiltin(typeof(float)), oldValues, 1f, 0f));
						graphChart.AddObject (intLine);
						oldValues = (float[])baseLine.ToBuiltin(typeof(float));
					}
				}
			}
			myTransform.localPosition = new Vector3(-UnityBuiltins.parseFloat(baseLine.length - 1), 0f, 0f);
		}
		// An int yield is not a timed wait: Unity resumes the coroutine on the next frame whatever
		// the number is.
		yield return 5; // Delay to allow time for normalizer
		// Adds 3.5 to the pivot's current height; ClearLines zeroes it, so the offset does not
		// pile up across rebuilds that follow a clear.
		Vector3 pivotPosition = pivot.localPosition;
		pivotPosition.y = pivot.localPosition.y + 3.5f;
		pivot.localPosition = pivotPosition;
	}

	// Destroy any now-useless linedrawers
	public virtual void ClearLines ()
	{
		// Finds every active object tagged LineDraw in the scene, not only this chart's children.
		// Destroy takes effect at the end of the frame, so a rebuild started later in the same
		// Update runs while the old lines still exist.
		lines = GameObject.FindGameObjectsWithTag("LineDraw");
		for (i = 0; i < lines.Length; i++)
       	{
             Destroy(lines[i]);
        }
        // Undoes the centring offsets set by BuildLines.
        myTransform.localPosition = Vector3.zero;
        myTransform.localRotation = Quaternion.identity;
        pivot.localPosition = Vector3.zero;
	}

	// Validate the current selection data
	public virtual void ValidateSelection ()
	{
		int j;
		// Fills maxValue, totalValues and totalValues2 for BuildLines and sets isSelectionValid.
		// The first non-numeric cell outside the name row or column fails the check and returns at
		// once, leaving the totals partly filled.
		maxValue = 0;
		isSelectionValid = true;
		if (GUITable.isCustomSelection) // General style
		{
			// For a custom selection, totalValues holds one grand sum and maxValue is the largest
			// selected value, not a total.
			totalValues = new float[1];
			for (i = 0; i < GUITable.cellData.Length; i+=1)
			{
				if (GUITable.cellsSelected[i])
				{
					if (!ValueHelper.IsDouble(GUITable.cellData[i]))
					{
						isSelectionValid = false;
						return;
					}
					if (maxValue<=UnityBuiltins.parseFloat(GUITable.cellData[i])) maxValue = UnityBuiltins.parseFloat(GUITable.cellData[i]);
					totalValues[0]+=UnityBuiltins.parseFloat(GUITable.cellData[i]);
				}
			}
		}
		else
		{
			if (isVertical)
			{
				// Vertical: totalValues sums each row across series, and totalValues2 sums each
				// column. With columns A = [1,2] and B = [3,4], totalValues is [4,6], totalValues2
				// is [3,7] and maxValue is 7.
				totalValues = new float[GUITable.lastRow-GUITable.firstRow+1];
				totalValues2 = new float[GUITable.lastCol-GUITable.firstCol+1];
				// A one-row selection gives one point per series and is rejected; the totals stay
				// zero.
				if (GUITable.firstRow == GUITable.lastRow) isSelectionValid = false; // Cannot graph single cells
				else
				{
					for (i = GUITable.firstCol; i <= GUITable.lastCol; i+=1)
					{
						for (j = GUITable.firstRow; j <= GUITable.lastRow; j+=1)
						{
							if (!ValueHelper.IsDouble(GUITable.cellData[GUITable.maxRows*(i-1)+j-1]))
							{
								// Text in the name row or column is a label and is skipped;
								// numeric cells there are summed like data.
								if ((i == GUITable.firstCol && GUITable.firstColumnHasNames)||(j == GUITable.firstRow && GUITable.firstRowHasNames))
								{
									continue;
								}
								isSelectionValid = false;
								return;
							}
							totalValues[j-GUITable.firstRow]+=UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows*(i-1)+j-1]);
							totalValues2[i-GUITable.firstCol]+=UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows*(i-1)+j-1]);
						}
					}
					// maxValue becomes the largest series total, the figure that stacked charts
					// divide by.
					for (i = 0; i < totalValues2.Length; i+=1)
					{
						if (maxValue<=totalValues2[i]) maxValue = totalValues2[i];
					}
				}
			}
			else
			{
				// Horizontal mode swaps roles: rows are series totals and columns are per-point
				// totals.
				totalValues2 = new float[GUITable.lastRow-GUITable.firstRow+1];
				totalValues = new float[GUITable.lastCol-GUITable.firstCol+1];
				// A one-column selection gives one point per series and is rejected.
				if (GUITable.firstCol == GUITable.lastCol) isSelectionValid = false; // Cannot graph single cells
				else
				{
					for (i = GUITable.firstRow; i <= GUITable.lastRow; i+=1)
					{
						for (j = GUITable.firstCol; j <= GUITable.lastCol; j+=1)
						{
							if (!ValueHelper.IsDouble(GUITable.cellData[GUITable.maxRows*(j-1)+(i-1)]))
							{
								if ((j == GUITable.firstCol && GUITable.firstColumnHasNames)||(i == GUITable.firstRow && GUITable.firstRowHasNames))
								{
									continue; // This is a text
								}
								isSelectionValid = false;
								return;
							}
							totalValues2[i-GUITable.firstRow]+=UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows*(j-1)+(i-1)]);
							totalValues[j-GUITable.firstCol]+=UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows*(j-1)+(i-1)]);
						}
					}
					for (i = 0; i < totalValues2.Length; i+=1)
					{
						if (maxValue<=totalValues2[i]) maxValue = totalValues2[i];
					}
				}
			}
		}
	}
	
	public virtual void Main ()
	{
	}
}
