/*
 * Keeps the player's collected story items as public bool fields and mirrors them to the saved
 * game data on the object tagged GameDataHandler. Fields are paired by name: HasCollected plus an
 * item name is the flag, and Widget plus the same name is its UI widget. Reflection uses these
 * pairs both to set a flag from a string and to unlock the widget of every collected item. Awake
 * and Start both load the flags from the save data and unlock widgets, and Update writes the flags
 * back every frame. The save field names differ from the item names, so the mapping is written out
 * item by item.
 */
using System.Reflection;
using System.Linq;
using UnityEngine;

//Attached in each player file
public class PlayerData : MonoBehaviour
{
    [Header("Collected Story Items")]
    //StoryItems
    public bool HasCollectedAIUnitIO;
    public bool HasCollectedAIUnitMemory;
    public bool HasCollectedAIUnitProcessor;
    public bool HasCollectedCommandUnitIO;
    public bool HasCollectedCommandUnitMemory;
    public bool HasCollectedCommandUnitProcessor;
    public bool HasCollectedCommandUnitCamera;
    public bool HasCollectedCommandUnitAntenna;
    public bool HasCollectedOverrideChipMotherBoard;
    public bool HasCollectedOverrideChipIO;
    public bool HasCollectedOverrideChipMemoryBank;
    public bool HasCollectedOverrideChipProcessor;
    public bool HasCollectedOverrideChipCamera;
    public bool HasCollectedOverrideChipAntenna;
    public bool HasCollectedOverrideChipConnectors;
    public bool HasCollectedOverrideChipBattery;

    [Header("Items to turn from Black to Visible upon collection")]
    //Widgets
    public StoryItemWidget WidgetAIUnitIO;
    public StoryItemWidget WidgetAIUnitMemory;
    public StoryItemWidget WidgetAIUnitProcessor;
    public StoryItemWidget WidgetCommandUnitIO;
    public StoryItemWidget WidgetCommandUnitMemory;
    public StoryItemWidget WidgetCommandUnitProcessor;
    public StoryItemWidget WidgetCommandUnitCamera;
    public StoryItemWidget WidgetCommandUnitAntenna;
    public StoryItemWidget WidgetOverrideChipMotherBoard;
    public StoryItemWidget WidgetOverrideChipIO;
    public StoryItemWidget WidgetOverrideChipMemoryBank;
    public StoryItemWidget WidgetOverrideChipProcessor;
    public StoryItemWidget WidgetOverrideChipCamera;
    public StoryItemWidget WidgetOverrideChipAntenna;
    public StoryItemWidget WidgetOverrideChipConnectors;
    public StoryItemWidget WidgetOverrideChipBattery;
    
    /// <summary>
    /// Found in Awake or Start; Update writes through it.
    /// </summary>
    GameData gameData;

    //Change specific item's value to true if found
    public void AddStoryItemToInventory(string storyItem)
    {
        // The argument is the suffix after HasCollected: AIUnitIO sets HasCollectedAIUnitIO.
        // GetField returns null for a name with no matching public field, so SetValue then throws
        // rather than ignoring the name.
        typeof(PlayerData).GetField("HasCollected" + storyItem)
            .SetValue(this, true);

        // Refreshes the widgets immediately, so the new item shows at once.
        UpdateWidgets();
    }
    
    //Search if item has been collected or not
    public bool StoryItemChecker(string storyItem)
    {
        // Same lookup as AddStoryItemToInventory; the cast unboxes the stored bool.
        return (bool) typeof(PlayerData).GetField("HasCollected" + storyItem)
            .GetValue(this);
    }

    private void Awake()
    {
        // Without the handler object nothing is loaded, and the flags keep their inspector values.
        if (GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();

            // Save names and item names differ here: AIChip maps to AIUnitIO, and the CPU entries
            // map to the Processor flags.
            HasCollectedAIUnitIO = gameData.data.storyItem_AIChip ? true : false;
            HasCollectedAIUnitMemory = gameData.data.storyItem_AIMemory ? true : false;
            HasCollectedAIUnitProcessor = gameData.data.storyItem_AIProcessor ? true : false;
            
            HasCollectedCommandUnitIO = gameData.data.storyItem_CommandIO ? true : false;
            HasCollectedCommandUnitMemory = gameData.data.storyItem_CommandMemory ? true : false;
            HasCollectedCommandUnitProcessor = gameData.data.storyItem_CommandCPU ? true : false;
            HasCollectedCommandUnitCamera = gameData.data.storyItem_CommandCamera ? true : false;
            HasCollectedCommandUnitAntenna = gameData.data.storyItem_CommandAntenna ? true : false;
            
            HasCollectedOverrideChipIO = gameData.data.storyItem_OverrideIO ? true : false;
            HasCollectedOverrideChipMemoryBank = gameData.data.storyItem_OverrideMemory ? true : false;
            HasCollectedOverrideChipProcessor = gameData.data.storyItem_OverrideCPU ? true : false;
            HasCollectedOverrideChipCamera = gameData.data.storyItem_OverrideCamera ? true : false;
            HasCollectedOverrideChipAntenna = gameData.data.storyItem_OverrideAntenna ? true : false;
            HasCollectedOverrideChipConnectors = gameData.data.storyItem_OverrideConnector ? true : false;
            HasCollectedOverrideChipBattery = gameData.data.storyItem_OverrideBattery ? true : false;
            HasCollectedOverrideChipMotherBoard = gameData.data.storyItem_OverrideMotherBoard ? true : false;
            
            UpdateWidgets();
        }
        
    }

    private void Start()
    {
        // Repeats the Awake load, so flags and widgets match the save data as it stands at Start.
        if (GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();

            HasCollectedAIUnitIO = gameData.data.storyItem_AIChip ? true : false;
            HasCollectedAIUnitMemory = gameData.data.storyItem_AIMemory ? true : false;
            HasCollectedAIUnitProcessor = gameData.data.storyItem_AIProcessor ? true : false;
            
            HasCollectedCommandUnitIO = gameData.data.storyItem_CommandIO ? true : false;
            HasCollectedCommandUnitMemory = gameData.data.storyItem_CommandMemory ? true : false;
            HasCollectedCommandUnitProcessor = gameData.data.storyItem_CommandCPU ? true : false;
            HasCollectedCommandUnitCamera = gameData.data.storyItem_CommandCamera ? true : false;
            HasCollectedCommandUnitAntenna = gameData.data.storyItem_CommandAntenna ? true : false;
            
            HasCollectedOverrideChipIO = gameData.data.storyItem_OverrideIO ? true : false;
            HasCollectedOverrideChipMemoryBank = gameData.data.storyItem_OverrideMemory ? true : false;
            HasCollectedOverrideChipProcessor = gameData.data.storyItem_OverrideCPU ? true : false;
            HasCollectedOverrideChipCamera = gameData.data.storyItem_OverrideCamera ? true : false;
            HasCollectedOverrideChipAntenna = gameData.data.storyItem_OverrideAntenna ? true : false;
            HasCollectedOverrideChipConnectors = gameData.data.storyItem_OverrideConnector ? true : false;
            HasCollectedOverrideChipBattery = gameData.data.storyItem_OverrideBattery ? true : false;
            HasCollectedOverrideChipMotherBoard = gameData.data.storyItem_OverrideMotherBoard ? true : false;
            
            UpdateWidgets();
        }
    }

    void Update()
    {
        
        // Copies every flag back each frame while the handler exists, so a flag set through
        // AddStoryItemToInventory reaches the save data within a frame.
        if (GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            gameData.data.storyItem_AIChip = HasCollectedAIUnitIO ? true : false;
            gameData.data.storyItem_AIMemory = HasCollectedAIUnitMemory ? true : false;
            gameData.data.storyItem_AIProcessor = HasCollectedAIUnitProcessor ? true : false;
            
            gameData.data.storyItem_CommandIO = HasCollectedCommandUnitIO ? true : false;
            gameData.data.storyItem_CommandMemory = HasCollectedCommandUnitMemory ? true : false;
            gameData.data.storyItem_CommandCPU = HasCollectedCommandUnitProcessor ? true : false;
            gameData.data.storyItem_CommandCamera = HasCollectedCommandUnitCamera ? true : false;
            gameData.data.storyItem_CommandAntenna = HasCollectedCommandUnitAntenna ? true : false;
            
            gameData.data.storyItem_OverrideIO = HasCollectedOverrideChipIO ? true : false;
            gameData.data.storyItem_OverrideMemory = HasCollectedOverrideChipMemoryBank ? true : false;
            gameData.data.storyItem_OverrideCPU = HasCollectedOverrideChipProcessor ? true : false;
            gameData.data.storyItem_OverrideCamera = HasCollectedOverrideChipCamera ? true : false;
            gameData.data.storyItem_OverrideAntenna = HasCollectedOverrideChipAntenna ? true : false;
            gameData.data.storyItem_OverrideConnector = HasCollectedOverrideChipConnectors ? true : false;
            gameData.data.storyItem_OverrideBattery = HasCollectedOverrideChipBattery ? true : false;
            gameData.data.storyItem_OverrideMotherBoard = HasCollectedOverrideChipMotherBoard ? true : false;
        }
        
    }

    //Show YES, show the widget related to the item if item is already collected
    private void UpdateWidgets()
    {
        // GetFields with no arguments returns the public fields; only those whose names contain
        // HasCollected are kept.
        var booleanItems = typeof(PlayerData).GetFields()
            .Where(fieldInfo => fieldInfo.Name.Contains("HasCollected"));
        
        bool check = true;

        foreach (var field in booleanItems)
        {
            // Read as a nullable bool, so the comparison below is true only for a stored true.
            var value = field.GetValue(this) as bool?;
            
            // Only collected items are unlocked, and a false flag leaves its widget untouched. The
            // widget is found by swapping the prefix, so HasCollectedOverrideChipBattery leads to
            // WidgetOverrideChipBattery.
            if (value == check)
            {
                //name of the widget
                var widgetField = typeof(PlayerData)
                    .GetField(field.Name.Replace("HasCollected", "Widget"));
                
                //turn on the widget
                (widgetField.GetValue(this) as StoryItemWidget).Unlock();
            }
        }
    }
}
