using UnityEngine;

[AddComponentMenu("Tyrant/Behavior/Drop Outlet")]
public class DropOutlet : MonoBehaviour
{
    public string ZoneID;
    public GameObject TargetObject;
    public string ReceivedItemMessage;

    // Use this for initialization
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    // Update is called once per frame
    protected virtual void Update()
    {
    }

    /// <summary>
    /// True only when ZoneID exactly equals one of the item's allowed zones; a null ZoneID matches
    /// only a null entry.
    /// </summary>
    public virtual bool WillReceiveItem(Draggable item)
    {
        bool isInZone = false;
        for (int i = 0; i < item.AllowedDropZones.Length; i++)
        {
            if (ZoneID == item.AllowedDropZones[i])
            {
                isInZone = true;
                break;
            }
        }

        return isInZone;
    }

    /// <summary>
    /// Returns false when the item is refused, and no message is sent then.
    /// </summary>
    public virtual bool DropItem(Draggable item)
    {
        if (WillReceiveItem(item))
        {
            TargetObject.SendMessage(ReceivedItemMessage, item);
            return true;
        }

        return false;
    }
}
