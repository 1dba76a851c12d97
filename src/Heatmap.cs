/*
 * Records where players move and act, as text lines holding a tag, a vector and the elapsed
 * seconds, and can load such a file back to draw it as gizmos. Outside the editor, timers log both
 * players' positions every second and flush every 100 seconds. Input delegates and static
 * character events add interact, jump, sprint and throw lines. Save moves the buffered text into
 * GameMaster.Instance.heatmapData and, in debug builds, appends it to a file named after the start
 * time. In the editor, LoadHeatmaps parses the file at inputPath into per-tag lists, and
 * OnDrawGizmosSelected shows them after VisualizeHeatmaps.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

/// <summary>
/// Create file to save, add info to string, save.
/// </summary>
public class Heatmap : MonoBehaviour
{
    private float secondsPlayed;
    [Header("Visualization")]
    public string inputPath;

    [HideInInspector]
    public bool visualizing;

    [Header("Readonly")]
    public string filePath = string.Empty;
    /// <summary>
    /// Holds text recorded since the last Save. Each Save clears it, so no line is written twice.
    /// </summary>
    public string outputString = string.Empty;
    string n = Environment.NewLine;
    /// <summary>
    /// Sets how many position samples LoadPositionValue keeps; it is read only when loading.
    /// </summary>
    public HeatmapDetail heatmapDetail = HeatmapDetail.High;
    HeatmapDetail previousHeatmapDetail = HeatmapDetail.High;

    public bool showTraversal = true;

    List<Vector3> jumpPositions = new List<Vector3>();

    [HideInInspector]
    public List<Vector3> positionsP1 = new List<Vector3>();
    [HideInInspector]
    public List<Vector3> positionsP2 = new List<Vector3>();

    public bool showInteractions = true;
    /// <summary>
    /// These lists are filled only by LoadHeatmaps; recording writes text lines, not list entries.
    /// </summary>
    List<Vector3> interactsPrimaryP1 = new List<Vector3>();
    List<Vector3> interactsPrimaryP2 = new List<Vector3>();

    List<Vector3> interactsSecondaryP1 = new List<Vector3>();
    List<Vector3> interactsSecondaryP2 = new List<Vector3>();


    void Start()
    {
        SetFilePath();

        if(Application.isEditor==false)
        {
            // Start recording every N seconds
            InvokeRepeating("RegisterPlayerPosition", 1, 1f);
            // Positions are logged every second starting at 1 s, and flushes run every 100 s
            // starting at 2.5 s, so the file grows in 100-second chunks.
            InvokeRepeating("Save", 2.5f, 100);
        }

        // Register events
        for (int i = 0; i < ReInput.players.AllPlayers.Count; i++)
        {
            ReInput.players.AllPlayers[i].AddInputEventDelegate(PrimaryInteract, UpdateLoopType.Update, RewiredConsts.Action.PrimaryInteract);
            ReInput.players.AllPlayers[i].AddInputEventDelegate(SecondaryInteract, UpdateLoopType.Update, RewiredConsts.Action.SecondaryInteract);
        }

        // Starts an empty accumulation in GameMaster for this session; each Save adds to it.
        GameMaster.Instance.heatmapData=string.Empty;
    }

    void OnDestroy()
    {
        for (int i = 0; i < ReInput.players.AllPlayers.Count; i++)
        {
            ReInput.players.AllPlayers[i].RemoveInputEventDelegate(PrimaryInteract);
            ReInput.players.AllPlayers[i].RemoveInputEventDelegate(SecondaryInteract);
        }
        // The records since the last periodic flush are flushed too.
        if(Application.isEditor==false)
            Save();
    }

    /// <summary>
    /// Appends one line: the tag and vector, four spaces, then the level time between double
    /// dashes, such as --12.5--.
    /// </summary>
    void AddToOutputString(string stringToSave)
    {
        secondsPlayed=Time.timeSinceLevelLoad;
        outputString+=stringToSave+ "    --" + secondsPlayed+"--"+ n;
    }
    void Save()
    {
        // Only save to file in debug builds
        if(Debug.isDebugBuild==true)
        {
            // AppendAllText creates the file on the first flush and appends on later ones. The
            // bare file name resolves against the process working directory.
            File.AppendAllText(filePath, outputString);
        }
        // Save data in gamemaster
        GameMaster.Instance.heatmapData+=outputString;
        outputString=string.Empty;
        Debug.Log("Saving Heatmap Data to path "+filePath);
    }

    /// <summary>
    /// Does nothing while inputPath is empty. The file is read once per tag, seven passes in all.
    /// LongSprint and Throw lines are recorded but never loaded.
    /// </summary>
    public void LoadHeatmaps()
    {
        if(inputPath!=string.Empty)
        {
            jumpPositions = new List<Vector3>();
            LoadPositionValue("Jump", ref jumpPositions);

            LoadPositionValue("P1Pos",ref positionsP1);
            LoadPositionValue("P2Pos",ref positionsP2);

            LoadPositionValue("P1InteractPrimary",ref interactsPrimaryP1);
            LoadPositionValue("P2InteractPrimary",ref interactsPrimaryP2);

            LoadPositionValue("P1InteractSecondary",ref interactsSecondaryP1);
            LoadPositionValue("P2InteractSecondary",ref interactsSecondaryP2);
        }
    }

    /// <summary>
    /// Scenes without a SceneMaster log no positions.
    /// </summary>
    void RegisterPlayerPosition()
    {
        if (SceneMaster.Instance != null)
        {
            AddToOutputString("P1Pos " + SceneMaster.Instance.player1.transform.position.ToString());
            AddToOutputString("P2Pos " + SceneMaster.Instance.player2.transform.position.ToString());
        }
    }

    void SetFilePath()
    {
        // Zero-padded local time gives names shaped MM_DD-HH_mm. Sessions started in the same
        // minute append to the same file.
        string month = DateTime.Now.Month.ToString("00");
        string day = DateTime.Now.Day.ToString("00");
        string hour = DateTime.Now.Hour.ToString("00");
        string minute = DateTime.Now.Minute.ToString("00");

        string formattedDate = string.Format("{0}_{1}-{2}_{3}",
                            month,
                            day,
                            hour,
                            minute);
        filePath = "Goldrush_Heatmap_" + formattedDate + ".txt";
	}

    /// <summary>
    /// The tag is matched with Contains, so it must not be a substring of another tag. The list is
    /// replaced, and any points added before an exception are kept.
    /// </summary>
    void LoadPositionValue(string v, ref List<Vector3> listToSafeTo)
    {
        if(v!=string.Empty)
        {
            Debug.Log("<color=black><b>Loading heatmap data for "+v+". Might take some seconds.. </b></color>");
            listToSafeTo = new List<Vector3>();

            try
            {
                // Load positions and clicks
                string line;
                // Create a new StreamReader, tell it which file to read and what encoding the file
                // was saved as
                StreamReader theReader = new StreamReader(inputPath, Encoding.Default);
                // Counts matching lines rather than kept points; the detail filter below samples
                // by this count.
                int count = 0;
                using (theReader)
                {
                    // While there's lines left in the text file, do this:
                    do
                    {
                        line = theReader.ReadLine();

                        if (line != null && line != string.Empty)
                        {
                            if (line.Contains(v))
                            {
                                count++;
                                // Splitting on both brackets turns P1Pos (1.0, 2.0, 3.0) --5--
                                // into the tag, the three numbers and the time, so entries[1]
                                // holds the vector.
                                string[] entries = line.Split( new char[] { '(', ')' }, StringSplitOptions.None);
                                if (entries.Length > 0)
                                {
                                    // Get vector from string
                                    string vectorS = entries[1];
                                    // Split xyz
                                    string[] val = vectorS.Split(',');
                                    Vector3 pos = Vector3.zero;
                                    // A component that fails to parse is left at 0.
                                    float.TryParse(val[0], out pos.x);
                                    float.TryParse(val[1], out pos.y);
                                    float.TryParse(val[2], out pos.z);

                                    if(v=="P1Pos" ||v=="P2Pos")
                                    {
                                        // Jitter of up to 0.2 sideways and 0.1 vertically spreads
                                        // repeated samples of a standing player, so their spheres
                                        // don't stack exactly.
                                        pos+=new Vector3(UnityEngine.Random.Range(-0.2f,0.2f), UnityEngine.Random.Range(-0.1f,0.1f), UnityEngine.Random.Range(-0.2f,0.2f));

                                        switch(heatmapDetail)
                                        {
                                            case HeatmapDetail.VeryLow:
                                                if(count % 6==0)
                                                {
                                                    listToSafeTo.Add(pos);
                                                }
                                                break;
                                            case HeatmapDetail.Low:
                                                if(count % 4==0)
                                                {
                                                    listToSafeTo.Add(pos);
                                                }
                                                break;
                                            case HeatmapDetail.Medium:
                                                if(count % 2==0)
                                                {
                                                    listToSafeTo.Add(pos);
                                                }
                                                break;
                                            case HeatmapDetail.High:
                                                listToSafeTo.Add(pos);
                                                break;
                                        }
                                    }else
                                    {
                                        // Jumps and interacts are kept in full, without jitter.
                                        listToSafeTo.Add(pos);
                                    }
                                }
                            }
                        }
                    } while (line != null);
                    // Done reading, close the reader
                    theReader.Close();
                }
            }

            // If anything broke in the try block, log information
            // on what didn't work
            catch (Exception e)
            {
                Debug.LogError(e.ToString() + e.Message + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// This only sets the flag that OnDrawGizmosSelected checks. LoadHeatmaps must run first, or
    /// the lists stay empty.
    /// </summary>
    public void VisualizeHeatmaps()
    {
        Debug.Log("<color=black><b>Visualizing heatmaps... Right click in Scene window to see.</b></color>");
        visualizing=true;
    }

    /// <summary>
    /// The editor calls this only while this object is selected.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (visualizing)
        {
            if (jumpPositions != null && positionsP1!=null)
            {
                // Traversal is drawn as translucent spheres: blue with radius 2.5 for player 1,
                // red for player 2, and smaller cyan ones for jumps.
                if (showTraversal)
                {
                    // P1
                    Gizmos.color = new Color(0, 0, 1, 0.15f);
                    for (int i = 0; i < positionsP1.Count; i++)
                    {
                        Gizmos.DrawSphere(positionsP1[i], 2.5f);
                    }

                    Gizmos.color = new Color(1, 0, 0, 0.15f);
                    for (int i = 0; i < positionsP2.Count; i++)
                    {
                        Gizmos.DrawSphere(positionsP2[i], 2.5f);
                    }

                    Gizmos.color = new Color(0, 1, 1, 0.25f);
                    for (int i = 0; i < jumpPositions.Count; i++)
                    {
                        Gizmos.DrawSphere(jumpPositions[i], 1f);
                    }
                }

                // Interacts are drawn as cubes: black for player 1 and red for player 2, full size
                // for primary and half size for secondary.
                if (showInteractions)
                {
                    Gizmos.color = Color.black;
                    for (int i = 0; i < interactsPrimaryP1.Count; i++)
                    {
                        Gizmos.DrawCube(interactsPrimaryP1[i], Vector3.one * 0.6f);
                    }
                    for (int z = 0; z < interactsSecondaryP1.Count; z++)
                    {
                        Gizmos.DrawCube(interactsSecondaryP1[z], Vector3.one * 0.3f);
                    }

                    Gizmos.color = Color.red;
                    for (int i = 0; i < interactsPrimaryP2.Count; i++)
                    {
                        Gizmos.DrawCube(interactsPrimaryP2[i], Vector3.one * 0.6f);
                    }
                    for (int z = 0; z < interactsSecondaryP2.Count; z++)
                    {
                        Gizmos.DrawCube(interactsSecondaryP2[z], Vector3.one * 0.3f);
                    }
                }
            }
        }
    }

    #region Event subscription
    /// <summary>
    /// Static events would keep a disabled Heatmap subscribed, so OnDisable removes exactly what
    /// OnEnable adds.
    /// </summary>
    void OnEnable()
    {
        CharacterMotor.OnJump += CharacterMotor_OnJump;
        CharacterMotor.OnSprintedForLong += CharacterMotor_OnSprintedForLong;

        CharacterResources.OnThrow += CharacterResources_OnThrow;
    }
    void OnDisable()
    {
        CharacterMotor.OnJump -= CharacterMotor_OnJump;
        CharacterMotor.OnSprintedForLong -= CharacterMotor_OnSprintedForLong;

        CharacterResources.OnThrow -= CharacterResources_OnThrow;
    }

    void CharacterMotor_OnSprintedForLong(GameObject caller)
    {
        AddToOutputString("LongSprint " + caller.transform.position.ToString());
    }

    void CharacterResources_OnThrow(CharacterResources caller, GameObject instance)
    {
        AddToOutputString("Throw " + caller.transform.position.ToString());
    }

    void CharacterMotor_OnJump(GameObject caller)
    {
        AddToOutputString("Jump " + caller.transform.position.ToString());
    }

    /// <summary>
    /// Logs the pressing character's position. Only player ids 0 and 1 are recorded.
    /// </summary>
    void SecondaryInteract(InputActionEventData data)
    {
        if (data.GetButtonDown() && SceneMaster.Instance!=null)
        {
            if(data.playerId==0)
            {
                AddToOutputString("P1InteractSecondary " + SceneMaster.Instance.player1.transform.position.ToString());
            }
            if(data.playerId==1)
            {
                AddToOutputString("P2InteractSecondary " + SceneMaster.Instance.player2.transform.position.ToString());
            }
        }
    }

    void PrimaryInteract(InputActionEventData data)
    {
        if (data.GetButtonDown() && SceneMaster.Instance!=null)
        {
            if(data.playerId==0)
            {
                AddToOutputString("P1InteractPrimary " + SceneMaster.Instance.player1.transform.position.ToString());
            }
            if(data.playerId==1)
            {
                AddToOutputString("P2InteractPrimary " + SceneMaster.Instance.player2.transform.position.ToString());
            }
        }
    }
    #endregion
}
