/*
 * Draws a pie chart from the cells selected in the static GUITable data table and lists each slice
 * in a GUIGraph legend. Update polls GUITable every frame, starts the BuildPie coroutine when the
 * pie chart is chosen, and clears the pieces when the chart type, orientation or tab changes.
 * BuildPie first calls ValidateSelection, which checks that the selected values are numeric and
 * sums them. It then gives each slice a start and end angle in proportion to its share of that
 * sum. Cell data is a flat, column-major array indexed as (column-1)*maxRows + (row-1), with
 * 1-based rows and columns.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
public class PieChart : MonoBehaviour {
    public GameObject piePiece;
    public Transform pivot;

    public GUIGraph graphChart;

    private Transform myTransform;
    private GameObject intPiece;
    private GameObject[] piePieces;
    private string tempStr;
    /// <summary>
    /// True from the moment a build starts until the pie is cleared, so Update starts BuildPie only
    /// once per build.
    /// </summary>
    private bool imActive;
    private bool isSelectionValid;
    /// <summary>
    /// Set by ValidateSelection: true when the values run down one column (one slice per row),
    /// false when they run along one row.
    /// </summary>
    private bool isByRow;
    private bool isVertical;
    /// <summary>
    /// Sum of all selected values; each slice's sweep is 360 * value / totalValue.
    /// </summary>
    private float totalValue;
    private float tempAngle;
    private float tempValue;
    private int i;
    private int valueIndex;
    private int indexStr;

    public virtual void Start () {
        myTransform = transform;
    }

    public virtual void Update () {
        // The pie is drawn only when selectedOption is 1 and graphType is 1; any other combination
        // tears it down.
        if (GUITable.selectedOption == 1) {
            if (GUITable.graphType == 1 && !imActive) {
                StartCoroutine_Auto(BuildPie());
            } else if (GUITable.graphType != 1 && imActive) {
                imActive = false;
                ClearPie();
            }
            // An orientation change clears the pie and sets imActive to false, so the pie is
            // rebuilt on a later frame if the pie type is still selected.
            if (isVertical != GUITable.isVertical) {
                imActive = false;
                isVertical = GUITable.isVertical;
                ClearPie();
            }
        } else {
            if (imActive) {
                imActive = false;
                ClearPie();
                // The legend is reset only when leaving the chart option; BuildPie resets it
                // itself on every rebuild.
                graphChart.ResetGraph();
            }
        }
    }

    public virtual IEnumerator BuildPie() {
        graphChart.ResetGraph();
        // Set before the first yield so that Update on the next frame does not start a second
        // build.
        imActive = true;
        // Must run before the loops: it sets totalValue, isByRow and valueIndex, which they read.
        ValidateSelection();
        tempAngle = 0;
        indexStr = 0;
        if (isSelectionValid) {
            if (GUITable.isCustomSelection) {
                i = 0;
                // Custom selections are walked in flat-array order, so slices follow column-major
                // cell order and are labelled Data-0, Data-1 and so on.
                while (i < GUITable.cellData.Length) {
                    if (GUITable.cellsSelected[i]) {
                        intPiece = (GameObject)Instantiate(piePiece, Vector3.zero, Quaternion.identity);
                        intPiece.transform.parent = myTransform;
                        ((PiePiece)intPiece.GetComponent(typeof(PiePiece))).startAngle = tempAngle;
                        // Angles accumulate: for values 1 and 3 (total 4), the first slice spans 0
                        // to 90 and the second spans 90 to 360.
                        tempAngle += 360 * (UnityBuiltins.parseFloat(GUITable.cellData[i]) / totalValue);
                        ((PiePiece)intPiece.GetComponent(typeof(PiePiece))).endAngle = tempAngle;

                        tempStr = "Data-" + indexStr.ToString();
                        indexStr ++;
                        graphChart.AddGUIField(tempStr);
                        ((PiePiece)intPiece.GetComponent(typeof(PiePiece))).StartCoroutine_Auto(((PiePiece)intPiece.GetComponent(typeof(PiePiece))).MakePiece());
                        graphChart.AddObject(intPiece);
                    }
                    i ++;
                }
            } else {
                if (isByRow) {
                    // Starts below the names row, matching ValidateSelection, which skipped that
                    // row when summing.
                    i = (!GUITable.firstRowHasNames) ? GUITable.firstRow : GUITable.firstRow + 1;
                    while (i <= GUITable.lastRow) {
                        intPiece = (GameObject)Instantiate(piePiece, Vector3.zero, Quaternion.identity);
                        intPiece.transform.parent = myTransform;
                        ((PiePiece)intPiece.GetComponent(typeof(PiePiece))).startAngle = tempAngle;
                        if (GUITable.firstColumnHasNames) {
                            // The slice label comes from the names column in the same row. For
                            // example, with maxRows 10, firstCol 2 and row 3, the index is 10+2 =
                            // 12.
                            tempStr = GUITable.cellData[((GUITable.firstCol-1)*GUITable.maxRows)+i-1];
                        } else {
                            tempStr = "Data-" + indexStr.ToString();
                        }
                        indexStr ++;
                        // valueIndex is the values column here, so this reads that column at row
                        // i.
                        tempValue = UnityBuiltins.parseFloat(GUITable.cellData[((valueIndex-1)*GUITable.maxRows)+i-1])/totalValue;
                        tempAngle += 360 * tempValue;
                        graphChart.AddGUIField(tempStr);
                        ((PiePiece)intPiece.GetComponent(typeof(PiePiece))).endAngle = tempAngle;
                        ((PiePiece)intPiece.GetComponent(typeof(PiePiece))).StartCoroutine_Auto(((PiePiece)intPiece.GetComponent(typeof(PiePiece))).MakePiece());
                        graphChart.AddObject(intPiece);
                        i ++;
                    }
                } else {
                    // Row mode mirrors column mode: i walks columns, and valueIndex is the values
                    // row.
                    i = (!GUITable.firstColumnHasNames) ? GUITable.firstCol : GUITable.firstCol + 1;
                    while (i <= GUITable.lastCol) {
                        intPiece = (GameObject)Instantiate(piePiece, Vector3.zero, Quaternion.identity);
                        intPiece.transform.parent = myTransform;
                        ((PiePiece)intPiece.GetComponent(typeof(PiePiece))).startAngle = tempAngle;
                        if (GUITable.firstRowHasNames) {
                            // The label is taken from the names row (firstRow) in column i.
                            tempStr = GUITable.cellData[((i-1)*GUITable.maxRows)+GUITable.firstRow-1];
                        } else {
                            tempStr = "Data-" + indexStr.ToString();
                        }
                        indexStr ++;
                        tempValue = UnityBuiltins.parseFloat(GUITable.cellData[((i-1)*GUITable.maxRows)+valueIndex-1])/totalValue;
                        tempAngle += 360 * tempValue;
                        graphChart.AddGUIField(tempStr);
                        ((PiePiece)intPiece.GetComponent(typeof(PiePiece))).endAngle = tempAngle;
                        ((PiePiece)intPiece.GetComponent(typeof(PiePiece))).StartCoroutine_Auto(((PiePiece)intPiece.GetComponent(typeof(PiePiece))).MakePiece());
                        graphChart.AddObject(intPiece);
                        i ++;
                    }
                }
            }

            // Returning a plain object makes Unity resume the coroutine on the next frame, after
            // the pieces' own MakePiece coroutines have started.
            yield return 5;
            
            // Lifts the chart and raises the pivot by a fixed offset. ClearPie sets both back to
            // zero.
            myTransform.localPosition = Vector3.up * 0.15f;
            Vector3 pivotPosition = pivot.localPosition;
            pivotPosition.y = pivot.localPosition.y + 0.65f;
            pivot.localPosition = pivotPosition;
        } else {
            GUITable.dialogs.SetWarnMessage("Error while looking for data to chart. Please go to the Data tab and verify titles and numbers. Then select the area to chart before going to the Chart tab. Some charts do not accept multi dimensional data.", Dialogs.MessageButtons.Ok);
        }

    }

    public virtual void ClearPie () {
        // Destroys every object in the scene tagged PiePiece, not only this chart's children.
        piePieces = GameObject.FindGameObjectsWithTag("PiePiece");
        i = 0;
        while (i < piePieces.Length) {
            Destroy (piePieces[i]);
            i ++;
        }
        myTransform.localPosition = Vector3.zero;
        myTransform.localRotation = Quaternion.identity;
        pivot.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Sets isSelectionValid, isByRow, valueIndex and totalValue for BuildPie. On the first
    /// non-numeric value it returns early, leaving totalValue holding only a partial sum.
    /// </summary>
    public virtual void ValidateSelection () {
        totalValue = 0;
        isSelectionValid = true;
        isByRow = true;
        valueIndex = 0;

        if (GUITable.isCustomSelection) {
            i = 0;
            while (i < GUITable.cellData.Length) {
                if (GUITable.cellsSelected[i]) {
                    // In custom mode every selected cell must parse as a number; header cells are
                    // not skipped.
                    if (!ValueHelper.IsDouble(GUITable.cellData[i])) {
                        isSelectionValid = false;
                        return;
                    }
                    totalValue += UnityBuiltins.parseFloat(GUITable.cellData[i]);
                }
                i ++;
            }
        } else if (GUITable.lastCol == GUITable.firstCol || (GUITable.firstColumnHasNames && (GUITable.lastCol - GUITable.firstCol) == 1)) {
            // valueIndex is the 1-based column or row that holds the values, past the names column
            // or row if there is one.
            valueIndex = (!GUITable.firstColumnHasNames) ? GUITable.firstCol : GUITable.firstCol + 1;
            i = GUITable.firstRow;
            while (i <= GUITable.lastRow) {
                // A non-numeric cell is allowed only in the first row, and only when that row
                // holds names.
                if (!ValueHelper.IsDouble(GUITable.cellData[(GUITable.maxRows*(valueIndex-1))+i-1])) {
                    if (i == GUITable.firstRow && GUITable.firstRowHasNames) {
                        i ++;
                        continue;
                    }
                    isSelectionValid = false;
                    return;
                }
                totalValue += UnityBuiltins.parseFloat(GUITable.cellData[(GUITable.maxRows*(valueIndex-1))+i-1]);

                i ++;
            }
        } else if (GUITable.lastRow == GUITable.firstRow || (GUITable.firstRowHasNames && (GUITable.lastRow - GUITable.firstRow) == 1)) {
            isByRow = false;
            valueIndex = (!GUITable.firstRowHasNames) ? GUITable.firstRow : GUITable.firstRow + 1;
            i = GUITable.firstCol;
            while (i <= GUITable.lastCol) {
                if (!ValueHelper.IsDouble(GUITable.cellData[(GUITable.maxRows*(i-1))+valueIndex-1])) {
                    if (i == GUITable.firstCol && GUITable.firstColumnHasNames) {
                        i ++;
                        continue;
                    }
                    isSelectionValid = false;
                    return;
                }
                totalValue += UnityBuiltins.parseFloat(GUITable.cellData[(GUITable.maxRows*(i-1))+valueIndex-1]);

                i ++;
            }

        } else {
            // A block wider and taller than a single row or column plus its names is rejected as
            // multi-dimensional.
            isSelectionValid = false;
        }
    }
}
