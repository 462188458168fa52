/*
 * Coin multiplier pickup whose type follows itemEffectValue of 2, 5 or 10; any other value leaves
 * itemType unchanged. After the shared pickup handling, player collection sets the coin
 * multiplier, starts the player's timed coin multiply and tints the coin material. It then raises
 * OnCoinMultiplierActive, which Coin uses to show its multiplier model.
 */
using UnityEngine;

public class CoinMultiplier : CollectableType {

    [SerializeField]
    private Material coinMaterial;

    [SerializeField]
    private Color multiplierColor;

    public delegate void PlayerPicksCoinBooster();
    public static event PlayerPicksCoinBooster OnCoinMultiplierActive = delegate { };

	private void Start(){

		base.Start ();

		SetItemType ();
	}

    protected override void SetItemType()
    {

        if (itemEffectValue == 2)
            itemType = Item.TypeItem.ItemCoinMultiplyX2;
        else if (itemEffectValue == 5)
            itemType = Item.TypeItem.ItemCoinMultiplyX5;
        else if (itemEffectValue == 10)
            itemType = Item.TypeItem.ItemCoinMultiplyX10;

    }

	public override void ItemGet(Controller controller){

        base.ItemGet(controller);

		if (controller.GetType () == typeof(Controller) && itemActive) {
			
			GameController.Instance.coinMultiplyValue = itemEffectValue;
            GameController.instace.GetPlayerController().CoinMultiply(duration);
            // This changes the material asset itself, so every renderer that shares it takes this
            // color.
            coinMaterial.color = multiplierColor;

            if (OnCoinMultiplierActive != null)
                OnCoinMultiplierActive();
        }

	}
}
