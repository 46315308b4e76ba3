/*
 * Builds a 3D bar chart from the grid of cell strings held in the static GUITable and keeps it in
 * step with the GUI settings. Each frame, Update compares the selected option, graph type, style
 * and orientation with what was last built. When the chart needs building, it calls
 * ValidateSelection to get the largest value and the per-row and per-column sums. It then
 * instantiates one barRef copy per data cell under this object, passes each copy's size to
 * BarPiece.SetLimits, and hands labels and bars to graphChart. Style 0 lays bars out as a grid,
 * style 1 stacks them scaled by the largest value, and any other style stacks them so each stack
 * fills a fixed height. Any change of setting tears the bars down with ClearBars before the next
 * build.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class BarChart : MonoBehaviour
{
	/// <summary>
	/// Caches the transform that parents every bar; Update and ClearBars both move and rotate it,
	/// so this must run before them.
	/// </summary>
	public void Start()
	{
		myTransform = transform;
	}

	public void Update()
	{
		// Any option other than 1 hides the chart. Earlier bars are destroyed and the graph reset
		// once, guarded by imActive, so this does not repeat every frame.
		if (GUITable.selectedOption != 1)
		{
			if (imActive)
			{
				imActive = false;
				ClearBars();
				graphChart.ResetGraph();
			}
			return;
		}
		// A change of style or orientation clears the chart and marks it unbuilt, so the build
		// block below runs again in this same frame when graphType is 0.
		if (currentStyle != GUITable.graphStyle)
		{
			imActive = false;
			currentStyle = GUITable.graphStyle;
			ClearBars();
		}
		if (isVertical != GUITable.isVertical)
		{
			imActive = false;
			isVertical = GUITable.isVertical;
			ClearBars();
		}
		// imActive means the chart was already built, or a warning shown, for the current
		// settings, so building happens once per change rather than every frame. The counters are
		// reset because they are fields reused by every layout.
		if (GUITable.graphType == 0 && !imActive)
		{
			graphChart.ResetGraph();
			imActive = true;
			// Must run before building: it fills maxValue, totalValues and totalValues2, which
			// every height below divides by or counts.
			ValidateSelection();
			indexX = 0;
			indexZ = 0;
			indexStr = 0;
			hasLoopedOnce = false;
			if (isSelectionValid)
			{
				if (GUITable.graphStyle == 0)
				{
					// Custom selection: each selected cell, in cellData order, becomes one bar in
					// a single row along z, under one legend field. Height is value / maxValue *
					// 7, so the largest value is 7 units; for example, 5 with a max of 20 gives
					// 1.75.
					if (GUITable.isCustomSelection)
					{
						tempStr = "Data";
						graphChart.AddGUIField(tempStr);
						i = 0;
						while (i < GUITable.cellData.Length)
						{
							if (GUITable.cellsSelected[i])
							{
								intBar = (GameObject)Instantiate(barRef, Vector3.zero, Quaternion.identity);
								intBar.transform.parent = myTransform;
								intBar.transform.localPosition = new Vector3(0, 0, indexZ++ * 1.5f);
								var rotation = intBar.transform.localRotation;
								var angles = rotation.eulerAngles;
								// Each bar is turned a quarter turn per cell index, so only the
								// index modulo 4 changes the result.
								angles.y = -90 * i;
								rotation.eulerAngles = angles;
								intBar.transform.localRotation = rotation;
								(intBar.GetComponent("BarPiece") as BarPiece).SetLimits(UnityBuiltins.parseFloat(GUITable.cellData[i]) / maxValue * 7);
								graphChart.AddObject(intBar);
							}
							i++;
						}
						// Centres the row: bars sit at z = 0, 1.5, … (indexZ - 1) * 1.5, so 5 bars
						// span 6 units and the shift is -3.
						myTransform.localPosition = new Vector3(-UnityBuiltins.parseFloat(indexZ - 1) * 0.75f, 0, 0);
					}
					else if (isVertical)
					{
						// Vertical grid: each selected column is one group at x = indexX * 1.5,
						// and its rows are bars along z. cellData is column-major with 1-based
						// indices, so cell (column i, row j) is at maxRows * (i - 1) + j - 1; for
						// example, maxRows 10, column 2, row 3 gives index 12.
						i = GUITable.firstCol;
						while (i <= GUITable.lastCol)
						{
							indexZ = 0;
							// Without a header row, each column gets a generated Data-n label,
							// except the name column, which makes no bars.
							if (!GUITable.firstRowHasNames)
							{
								tempStr = "Data-" + indexStr;
								if (i != GUITable.firstCol || !GUITable.firstColumnHasNames)
								{
									graphChart.AddGUIField(tempStr);
								}
							}
							j = GUITable.firstRow;
							while (j <= GUITable.lastRow)
							{
								// A header row supplies the column's label text instead of a bar.
								if (j == GUITable.firstRow && GUITable.firstRowHasNames)
								{
									// The name column is skipped entirely. Decrementing indexStr
									// and indexX here cancels the increments after the inner loop,
									// so the next column still takes slot 0 and label number 0.
									if (i == GUITable.firstCol && GUITable.firstColumnHasNames)
									{
										indexStr--;
										indexX--;
										break;
									}
									graphChart.AddGUIField(GUITable.cellData[GUITable.maxRows * (i - 1) + j - 1]);
								}
								else
								{
									if (!GUITable.firstRowHasNames && i == GUITable.firstCol && GUITable.firstColumnHasNames)
									{
										indexStr--;
										indexX--;
										break;
									}
									intBar = (GameObject)Instantiate(barRef, Vector3.zero, Quaternion.identity);
									intBar.transform.parent = myTransform;
									intBar.transform.localPosition = new Vector3(indexX * 1.5f, 0, indexZ++ * 1.5f);
									var rotation = intBar.transform.localRotation;
									var angles = rotation.eulerAngles;
									angles.y = -90 * j;
									rotation.eulerAngles = angles;
									intBar.transform.localRotation = rotation;
									(intBar.GetComponent("BarPiece") as BarPiece).SetLimits(UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (i - 1) + j - 1]) / maxValue * 7);
									graphChart.AddObject(intBar);
								}
								j++;
							}
							indexX++;
							indexStr++;
							i++;
						}
						// Centres the grid by half its extent on both axes: indexZ holds the bar
						// count of the last group and indexX the number of groups.
						myTransform.localPosition = new Vector3(-UnityBuiltins.parseFloat(indexZ - 1) * 0.75f, 0, UnityBuiltins.parseFloat(indexX - 1) * 0.75f);
					}
					else
					{
						// Horizontal grid: the same layout with rows as groups and columns as
						// bars, so the cell index becomes maxRows * (j - 1) + (i - 1), with j the
						// column.
						i = GUITable.firstRow;
						while (i <= GUITable.lastRow)
						{
							indexZ = 0;
							if (!GUITable.firstColumnHasNames)
							{
								tempStr = "Data-" + indexStr;
								if (i != GUITable.firstRow || !GUITable.firstRowHasNames)
								{
									graphChart.AddGUIField(tempStr);
								}
							}
							j = GUITable.firstCol;
							while (j <= GUITable.lastCol)
							{
								// Here the name column supplies each row's label, and the header
								// row is what gets skipped with the same decrement trick.
								if (j == GUITable.firstCol && GUITable.firstColumnHasNames)
								{
									if (i == GUITable.firstRow && GUITable.firstRowHasNames)
									{
										indexStr--;
										indexX--;
										break;
									}
									graphChart.AddGUIField(GUITable.cellData[GUITable.maxRows * (j - 1) + (i - 1)]);
								}
								else
								{
									if (!GUITable.firstColumnHasNames && i == GUITable.firstRow && GUITable.firstRowHasNames)
									{
										indexStr--;
										indexX--;
										break;
									}
									intBar = (GameObject)Instantiate(barRef, Vector3.zero, Quaternion.identity);
									intBar.transform.parent = myTransform;
									intBar.transform.localPosition = new Vector3(indexX * 1.5f, 0, indexZ++ * 1.5f);
									var rotation = intBar.transform.localRotation;
									var angles = rotation.eulerAngles;
									angles.y = -90 * j;
									rotation.eulerAngles = angles;
									intBar.transform.localRotation = rotation;
									(intBar.GetComponent("BarPiece") as BarPiece).SetLimits(UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (j - 1) + (i - 1)]) / maxValue * 7);
									graphChart.AddObject(intBar);
								}
								j++;
							}
							indexX++;
							indexStr++;
							i++;
						}
						myTransform.localPosition = new Vector3(-UnityBuiltins.parseFloat(indexZ - 1) * 0.75f, 0, UnityBuiltins.parseFloat(indexX - 1) * 0.75f);
					}
				}
				else if (GUITable.graphStyle == 1)
				{
					// Stacked custom selection: pieces sit on top of each other, each value / sum
					// of the selection * 7 tall, so the stack is 7 units. For example, values 2, 3
					// and 5 give heights 1.4, 2.1 and 3.5, placed at y = 0, 1.4 and 3.5.
					if (GUITable.isCustomSelection)
					{
						posZ = 0;
						i = 0;
						while (i < GUITable.cellData.Length)
						{
							if (GUITable.cellsSelected[i])
							{
								intBar = (GameObject)Instantiate(barRef, Vector3.zero, Quaternion.identity);
								intBar.transform.parent = myTransform;
								var rotation = intBar.transform.localRotation;
								var angles = rotation.eulerAngles;
								angles.y = 0;
								rotation.eulerAngles = angles;
								intBar.transform.localRotation = rotation;
								intBar.transform.localPosition = new Vector3(0, posZ, 0);
								(intBar.GetComponent("BarPiece") as BarPiece).SetLimits(UnityBuiltins.parseFloat(GUITable.cellData[i]) / totalValues[0] * 7);
								tempStr = "Data-" + indexStr;
								indexStr++;
								graphChart.AddGUIField(tempStr);
								graphChart.AddObject(intBar);
								posZ += UnityBuiltins.parseFloat(GUITable.cellData[i]) / totalValues[0] * 7;
							}
							i++;
						}
					}
					else if (!isVertical)
					{
						// Stacked by column: each column is one stack at x = indexX * 1.5, and its
						// rows are the pieces. This pairs with the ValidateSelection branch that
						// sizes totalValues2 by the row count when not vertical.
						i = GUITable.firstCol;
						while (i <= GUITable.lastCol)
						{
							indexZ = 0;
							posZ = 0;
							j = GUITable.firstRow;
							while (j <= GUITable.lastRow)
							{
								if (j == GUITable.firstRow && GUITable.firstRowHasNames)
								{
									if (i == GUITable.firstCol && GUITable.firstColumnHasNames)
									{
										indexStr--;
										indexX--;
										break;
									}
								}
								else
								{
									if (!GUITable.firstRowHasNames && i == GUITable.firstCol && GUITable.firstColumnHasNames)
									{
										indexStr--;
										indexX--;
										break;
									}
									// The first stack names each series before its first piece.
									if (indexX == 0)
									{
										// The label is the row's cell in the name column when
										// there is one, else a generated Data-n. Because of the
										// decrement above, the first real stack still has indexX 0
										// even after the name column is skipped.
										graphChart.AddGUIField(GUITable.firstColumnHasNames ? GUITable.cellData[GUITable.maxRows * (GUITable.firstCol - 1) + j - 1] : "Data-" + indexStr++);
									}
									intBar = (GameObject)Instantiate(barRef, Vector3.zero, Quaternion.identity);
									intBar.transform.parent = myTransform;
									var rotation = intBar.transform.localRotation;
									var angles = rotation.eulerAngles;
									angles.y = 0;
									rotation.eulerAngles = angles;
									intBar.transform.localRotation = rotation;
									(intBar.GetComponent("BarPiece") as BarPiece).SetLimits(UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (i - 1) + j - 1]) / maxValue * (9.0f / totalValues2.Length));
									// Pieces are value / maxValue * (9 / rows in the selection,
									// header included). For example, 3 rows, a max of 12 and a
									// value of 6 give 1.5, so a stack of max-valued pieces over
									// every row would reach 9.
									intBar.transform.localPosition = new Vector3(indexX * 1.5f, posZ, 0);
									// The second argument is the piece's zero-based series number,
									// counted over data rows only; for example, firstRow 2 with a
									// header row and j = 4 gives 1.
									graphChart.AddObjectAtIndex(intBar, j - GUITable.firstRow - (!GUITable.firstRowHasNames ? 0 : 1));
									// Raises the stack top by the piece's height, so the next
									// piece starts where this one ends.
									posZ += UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (i - 1) + j - 1]) / maxValue * (9.0f / totalValues2.Length);
								}
								j++;
							}
							indexX++;
							indexStr++;
							hasLoopedOnce = true;
							i++;
						}
					}
					else
					{
						// Stacked by row: rows become stacks and columns become pieces, with
						// labels from the header row when present and series numbers counted over
						// data columns.
						i = GUITable.firstRow;
						while (i <= GUITable.lastRow)
						{
							indexZ = 0;
							posZ = 0;
							j = GUITable.firstCol;
							while (j <= GUITable.lastCol)
							{
								if (j == GUITable.firstCol && GUITable.firstColumnHasNames)
								{
									if (i == GUITable.firstRow && GUITable.firstRowHasNames)
									{
										indexStr--;
										indexX--;
										break;
									}
								}
								else
								{
									if (!GUITable.firstColumnHasNames && i == GUITable.firstRow && GUITable.firstRowHasNames)
									{
										indexStr--;
										indexX--;
										break;
									}
									if (indexX == 0)
									{
										graphChart.AddGUIField(GUITable.firstRowHasNames ? GUITable.cellData[GUITable.maxRows * (j - 1) + GUITable.firstRow - 1] : "Data-" + indexStr++);
									}
									intBar = (GameObject)Instantiate(barRef, Vector3.zero, Quaternion.identity);
									intBar.transform.parent = myTransform;
									var rotation = intBar.transform.localRotation;
									var angles = rotation.eulerAngles;
									angles.y = 0;
									rotation.eulerAngles = angles;
									intBar.transform.localRotation = rotation;
									(intBar.GetComponent("BarPiece") as BarPiece).SetLimits(UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (j - 1) + (i - 1)]) / maxValue * (9.0f / totalValues2.Length));
									intBar.transform.localPosition = new Vector3(indexX * 1.5f, posZ, 0);
									graphChart.AddObjectAtIndex(intBar, j - GUITable.firstCol - (!GUITable.firstColumnHasNames ? 0 : 1));
									posZ += UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (j - 1) + (i - 1)]) / maxValue * (9.0f / totalValues2.Length);
								}
								j++;
							}
							indexX++;
							indexStr++;
							hasLoopedOnce = true;
							i++;
						}
					}
					if (GUITable.isCustomSelection)
					{
						// A custom selection is one stack and gets a fixed offset. Otherwise the
						// stacks are offset by half their 1.5-unit-spaced extent; for example, 4
						// stacks give 2.25.
						myTransform.localPosition = new Vector3(0, 0, 0.75f);
					}
					else
					{
						myTransform.localPosition = new Vector3(0, 0, UnityBuiltins.parseFloat(indexX - 1) * 0.75f);
					}
				}
				else
				{
					// Other styles build the same stacks but divide each piece by its own stack's
					// total instead of maxValue, so every stack is 7 units tall; for example, a
					// column holding 1 and 3 gives pieces of 1.75 and 5.25.
					if (GUITable.isCustomSelection)
					{
						posZ = 0;
						i = 0;
						while (i < GUITable.cellData.Length)
						{
							if (GUITable.cellsSelected[i])
							{
								intBar = (GameObject)Instantiate(barRef, Vector3.zero, Quaternion.identity);
								intBar.transform.parent = myTransform;
								var rotation = intBar.transform.localRotation;
								var angles = rotation.eulerAngles;
								angles.y = 0;
								rotation.eulerAngles = angles;
								intBar.transform.localRotation = rotation;
								intBar.transform.localPosition = new Vector3(0, posZ, 0);
								(intBar.GetComponent("BarPiece") as BarPiece).SetLimits(UnityBuiltins.parseFloat(GUITable.cellData[i]) / totalValues[0] * 7);
								tempStr = "Data-" + indexStr;
								indexStr++;
								graphChart.AddGUIField(tempStr);
								graphChart.AddObject(intBar);
								posZ += UnityBuiltins.parseFloat(GUITable.cellData[i]) / totalValues[0] * 7;
							}
							i++;
						}
					}
					else if (!isVertical)
					{
						i = GUITable.firstCol;
						while (i <= GUITable.lastCol)
						{
							indexZ = 0;
							posZ = 0;
							j = GUITable.firstRow;
							while (j <= GUITable.lastRow)
							{
								if (j == GUITable.firstRow && GUITable.firstRowHasNames)
								{
									if (i == GUITable.firstCol && GUITable.firstColumnHasNames)
									{
										indexStr--;
										indexX--;
										break;
									}
								}
								else
								{
									if (!GUITable.firstRowHasNames && i == GUITable.firstCol && GUITable.firstColumnHasNames)
									{
										indexStr--;
										indexX--;
										break;
									}
									if (indexX == 0)
									{
										graphChart.AddGUIField(GUITable.firstColumnHasNames ? GUITable.cellData[GUITable.maxRows * (GUITable.firstCol - 1) + j - 1] : "Data-" + indexStr++);
									}
									intBar = (GameObject)Instantiate(barRef, Vector3.zero, Quaternion.identity);
									intBar.transform.parent = myTransform;
									var rotation = intBar.transform.localRotation;
									var angles = rotation.eulerAngles;
									angles.y = 0;
									rotation.eulerAngles = angles;
									intBar.transform.localRotation = rotation;
									(intBar.GetComponent("BarPiece") as BarPiece).SetLimits(UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (i - 1) + j - 1]) / totalValues[i - GUITable.firstCol] * 7);
									// totalValues is indexed by stack, by column offset here and
									// by row offset in the row branch, matching how
									// ValidateSelection sized it for each orientation.
									intBar.transform.localPosition = new Vector3(indexX * 1.5f, posZ, 0);
									graphChart.AddObjectAtIndex(intBar, j - GUITable.firstRow - (!GUITable.firstRowHasNames ? 0 : 1));
									posZ += UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (i - 1) + j - 1]) / totalValues[i - GUITable.firstCol] * 7;
								}
								j++;
							}
							indexX++;
							indexStr++;
							hasLoopedOnce = true;
							i++;
						}
					}
					else
					{
						i = GUITable.firstRow;
						while (i <= GUITable.lastRow)
						{
							indexZ = 0;
							posZ = 0;
							j = GUITable.firstCol;
							while (j <= GUITable.lastCol)
							{
								if (j == GUITable.firstCol && GUITable.firstColumnHasNames)
								{
									if (i == GUITable.firstRow && GUITable.firstRowHasNames)
									{
										indexStr--;
										indexX--;
										break;
									}
								}
								else
								{
									if (!GUITable.firstColumnHasNames && i == GUITable.firstRow && GUITable.firstRowHasNames)
									{
										indexStr--;
										indexX--;
										break;
									}
									if (indexX == 0)
									{
										graphChart.AddGUIField(GUITable.firstRowHasNames ? GUITable.cellData[GUITable.maxRows * (j - 1) + GUITable.firstRow - 1] : "Data-" + indexStr++);
									}
									intBar = (GameObject)Instantiate(barRef, Vector3.zero, Quaternion.identity);
									intBar.transform.parent = myTransform;
									var rotation = intBar.transform.localRotation;
									var angles = rotation.eulerAngles;
									angles.y = 0;
									rotation.eulerAngles = angles;
									intBar.transform.localRotation = rotation;
									(intBar.GetComponent("BarPiece") as BarPiece).SetLimits(UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (j - 1) + (i - 1)]) / totalValues[i - GUITable.firstRow] * 7);
									intBar.transform.localPosition = new Vector3(indexX * 1.5f, posZ, 0);
									graphChart.AddObjectAtIndex(intBar, j - GUITable.firstCol - (!GUITable.firstColumnHasNames ? 0 : 1));
									posZ += UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (j - 1) + (i - 1)]) / totalValues[i - GUITable.firstRow] * 7;
								}
								j++;
							}
							indexX++;
							indexStr++;
							hasLoopedOnce = true;
							i++;
						}
					}
					if (GUITable.isCustomSelection)
					{
						myTransform.localPosition = new Vector3(0, 0, 0.75f);
					}
					else
					{
						myTransform.localPosition = new Vector3(0, 0, UnityBuiltins.parseFloat(indexX - 1) * 0.75f);
					}
				}
				// The whole chart turns a quarter turn about y, and the pivot rises by 3.5, half
				// of the 7-unit height scale. The rise adds to the pivot's current height;
				// ClearBars zeroes it, and it runs before every rebuild after the first.
				var myRotation = myTransform.localRotation;
				var myAngles = myRotation.eulerAngles;
				myAngles.y = 90;
				myRotation.eulerAngles = myAngles;
				myTransform.localRotation = myRotation;
				var pivotPosition = pivot.localPosition;
				pivotPosition.y = pivot.localPosition.y + 3.5f;
				pivot.localPosition = pivotPosition;
			}
			else
			{
				// Shown once, because imActive is already true; the chart stays empty until the
				// option, type, style or orientation changes.
				GUITable.dialogs.SetWarnMessage("Error while looking for data to chart. Please go to the Data tab and verify titles and numbers. Then select the area to chart before going to the Chart tab. Some charts do not accept multi dimensional data.", Dialogs.MessageButtons.Ok);
			}
		}
		else if (GUITable.graphType != 0 && imActive)
		{
			imActive = false;
			ClearBars();
		}
	}

	/// <summary>
	/// Bars are found by the Bar tag rather than through graphChart, so every active object with
	/// that tag is destroyed, and Destroy takes effect at the end of the frame. The parent
	/// transform and pivot then return to rest, so the next build's centring and pivot rise start
	/// from zero.
	/// </summary>
	public void ClearBars()
	{
		bars = GameObject.FindGameObjectsWithTag("Bar");
		i = 0;
		while (i < bars.Length)
		{
			Destroy(bars[i]);
			i++;
		}
		myTransform.localPosition = Vector3.zero;
		myTransform.localRotation = Quaternion.identity;
		pivot.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Scans the cells the next build will use, records maxValue and the sums, and rejects the
	/// selection if any data cell is not numeric. Any exception, such as an index outside cellData,
	/// also marks it invalid. An early return leaves the totals partly filled, so callers must
	/// check isSelectionValid before using them.
	/// </summary>
	public void ValidateSelection()
	{
		try
		{
			// maxValue starts at 0 and only grows past it with positive values.
			maxValue = 0;
			offset = 0;
			isSelectionValid = true;
			if (GUITable.isCustomSelection)
			{
				// A custom selection keeps a single total, the sum of all selected cells.
				totalValues = new float[1];
				i = 0;
				while (i < GUITable.cellData.Length)
				{
					if (GUITable.cellsSelected[i])
					{
						if (!ValueHelper.IsDouble(GUITable.cellData[i]))
						{
							isSelectionValid = false;
							return;
						}
						if (UnityBuiltins.parseFloat(GUITable.cellData[i]) > maxValue)
						{
							maxValue = UnityBuiltins.parseFloat(GUITable.cellData[i]);
						}
						totalValues[0] = totalValues[0] + UnityBuiltins.parseFloat(GUITable.cellData[i]);
					}
					i++;
				}
			}
			else if ((isVertical && GUITable.graphStyle == 0) || (!isVertical && GUITable.graphStyle > 0))
			{
				// Column-major layouts (vertical grid, or stacks when not vertical): totalValues
				// holds one sum per selected column and totalValues2 one per selected row.
				totalValues = new float[GUITable.lastCol - GUITable.firstCol + 1];
				totalValues2 = new float[GUITable.lastRow - GUITable.firstRow + 1];
				i = GUITable.firstCol;
				while (i <= GUITable.lastCol)
				{
					j = GUITable.firstRow;
					while (j <= GUITable.lastRow)
					{
						if (!ValueHelper.IsDouble(GUITable.cellData[GUITable.maxRows * (i - 1) + j - 1]))
						{
							// A non-numeric cell is allowed only in the name column or header row,
							// where it is skipped without counting. j must be advanced before
							// continue because this while loop does not advance it anywhere else
							// on that path.
							if (i == GUITable.firstCol && GUITable.firstColumnHasNames || j == GUITable.firstRow && GUITable.firstRowHasNames)
							{
								j++;
								continue;
							}
							else
							{
								isSelectionValid = false;
								return;
							}
						}
						if (UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (i - 1) + j - 1]) > maxValue)
						{
							maxValue = UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (i - 1) + j - 1]);
						}
						totalValues[i - GUITable.firstCol] = totalValues[i - GUITable.firstCol] + UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (i - 1) + j - 1]);
						totalValues2[j - GUITable.firstRow] = totalValues2[j - GUITable.firstRow] + UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (i - 1) + j - 1]);
						j++;
					}
					i++;
				}
			}
			else
			{
				// Row-major layouts swap the roles: totalValues holds one sum per row and
				// totalValues2 one per column, matching the stack index the build uses.
				totalValues2 = new float[GUITable.lastCol - GUITable.firstCol + 1];
				totalValues = new float[GUITable.lastRow - GUITable.firstRow + 1];
				i = GUITable.firstRow;
				while (i <= GUITable.lastRow)
				{
					j = GUITable.firstCol;
					while (j <= GUITable.lastCol)
					{
						if (!ValueHelper.IsDouble(GUITable.cellData[GUITable.maxRows * (j - 1) + (i - 1)]))
						{
							if (j == GUITable.firstCol && GUITable.firstColumnHasNames || i == GUITable.firstRow && GUITable.firstRowHasNames)
							{
								j++;
								continue;
							}
							else
							{
								isSelectionValid = false;
								return;
							}
						}
						if (UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (j - 1) + (i - 1)]) > maxValue)
						{
							maxValue = UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (j - 1) + (i - 1)]);
						}
						totalValues2[j - GUITable.firstCol] = totalValues2[j - GUITable.firstCol] + UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (j - 1) + (i - 1)]);
						totalValues[i - GUITable.firstRow] = totalValues[i - GUITable.firstRow] + UnityBuiltins.parseFloat(GUITable.cellData[GUITable.maxRows * (j - 1) + (i - 1)]);
						j++;
					}
					i++;
				}
			}
		}
		catch (System.Exception)
		{
			isSelectionValid = false;
		}
	}

	/// <summary>
	/// Template instantiated once per bar; each copy is expected to carry a BarPiece, whose
	/// SetLimits receives the computed size.
	/// </summary>
	public GameObject barRef;

	/// <summary>
	/// Raised by 3.5 after each successful build and set back to zero by ClearBars.
	/// </summary>
	public Transform pivot;

	/// <summary>
	/// Receives the legend labels and bar objects; it is reset at each build and when the chart is
	/// hidden.
	/// </summary>
	public GUIGraph graphChart;

	/// <summary>
	/// The parent of every bar, moved after each build to centre the chart.
	/// </summary>
	private Transform myTransform;

	private GameObject intBar;

	private GameObject intBar2;

	private GameObject[] bars;

	private string tempStr;

	/// <summary>
	/// The loop counters are fields shared by Update, ClearBars and ValidateSelection; each method
	/// sets them before its loops, and ValidateSelection runs before the build loops begin.
	/// </summary>
	private int i;

	private int j;

	/// <summary>
	/// Next number used for generated Data-n labels.
	/// </summary>
	private int indexStr;

	/// <summary>
	/// Slot of the current group or stack, spaced 1.5 units apart.
	/// </summary>
	private int indexX;

	/// <summary>
	/// Position of the next bar within a grid group, also spaced 1.5 units apart.
	/// </summary>
	private int indexZ;

	private int offset;

	/// <summary>
	/// The graphStyle last built, compared each frame to trigger a rebuild.
	/// </summary>
	private int currentStyle;

	/// <summary>
	/// True once the chart has been built or rejected for the current settings.
	/// </summary>
	private bool imActive;

	private bool isSelectionValid;

	private bool hasLoopedOnce;

	/// <summary>
	/// The GUITable.isVertical value the chart was built for, compared each frame.
	/// </summary>
	private bool isVertical;

	/// <summary>
	/// The largest selected value, the divisor for grid heights and style 1 pieces.
	/// </summary>
	private float maxValue;

	/// <summary>
	/// The running top of the current stack, used as the y coordinate.
	/// </summary>
	private float posZ;

	/// <summary>
	/// Per-stack sums for the fixed-height style, or the single selection sum in custom mode.
	/// </summary>
	private float[] totalValues;

	/// <summary>
	/// Sums along the other axis; Update uses only its length, as the piece count per stack in
	/// style 1.
	/// </summary>
	private float[] totalValues2;
}
