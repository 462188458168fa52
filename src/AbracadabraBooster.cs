/*
 * Pickup whose collection runs only the shared CollectableType pickup handling.
 */
using UnityEngine;

public class AbracadabraBooster : CollectableType
{
   
    public override void ItemGet(Controller controller)
    {

        base.ItemGet(controller);

    }   
}
