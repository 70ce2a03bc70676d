using UnityEngine;

/// <summary>
/// This guarantees the GetComponent&lt;Collider&gt; calls below find a collider.
/// </summary>
[RequireComponent(typeof(Collider))]
public class TriggerSwitchGibb : MonoBehaviour, IActivatable
{
    public bool isActive = false;
    //determines if the switch can only be used once
    public bool singleUse = false;
    //determines if the switch is locked
    //if locked, the switch cannot be used again
    public bool locked = false;

    //isEnabled determines whether or not the switch works at all
    public bool isEnabled = true;

    //specify an object that will be activated/deactivated by the switch
    public GameObject connectedObject;

    //specify an object that will activate the switch if it hits the trigger
    //if triggeringObject is null, any Collider will activate it
    public GameObject triggeringObject;

    void Start()
    {
        // Ignore Raycast keeps raycasts from hitting the trigger zone.
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

    }

    void Update()
    {

    }

    public void OnTriggerEnter(Collider other)
    {
        if (isEnabled)
        {
            //check to see if the trigger matters
            if (triggeringObject == null || triggeringObject == other.gameObject)
            {
                TurnOn();
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (isEnabled)
        {
            if (triggeringObject == null || triggeringObject == other.gameObject)
            {
                TurnOff();
            }
        }
    }

    public void TurnOn()
    {
        // Only the first entry while inactive activates, so a second collider entering does not
        // call Activate again.
        if (isActive == false && locked == false)
        {
            // If connectedObject has no IActivatable, only isActive changes.
            var activatableComponent = Velrano.Helper.GetInterfaceFromBehaviors<IActivatable>(connectedObject);
            if (activatableComponent != null)
            {
                activatableComponent.Activate();
            }
            isActive = true;

            if (singleUse)
            {
                // Once locked, TurnOff never runs again, so the connected object stays activated
                // for good.
                locked = true;
                //disable the Collider entirely
                Collider c = GetComponent<Collider>();
                // With the collider off, no further enter or exit events reach this switch.
                c.enabled = false;
            }
        }
    }

    public void TurnOff()
    {
        if (isActive == true && locked == false)
        {
            isActive = false;
            //deactivate the object
            var activatableComponent = Velrano.Helper.GetInterfaceFromBehaviors<IActivatable>(connectedObject);
            if (activatableComponent != null)
            {
                activatableComponent.Deactivate();
            }
        }
    }


    /***IActivatable functions***/
    public void Activate()
    {
        // Activate and Deactivate here only gate trigger handling and leave isActive and the
        // connected object unchanged.
        isEnabled = true;
    }

    public void Deactivate()
    {
        isEnabled = false;
    }
    /**************************/

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position, gameObject.GetComponent<Collider>().bounds.size);
        if (connectedObject != null)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(transform.position, connectedObject.transform.position);
        }
    }
}
