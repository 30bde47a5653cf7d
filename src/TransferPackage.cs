/*
 * Binds a purchase button to a gem-and-coin offer: either overload fills the labels and amounts,
 * and a button release hands both numbers to the supplied handler.
 */
using UnityEngine;

public class TransferPackage : MonoBehaviour
{
    public delegate void TransferHandler(int gemNum, int coinNum);
    [SerializeField] UISysFontLabel gemsLabel;
    [SerializeField] UISysFontLabel coinsLabel;
    public TransferHandler transferHandler;
    [SerializeField] UIButtonEventDispatcher purchaseBtn;
    public int gemNum;
    public int coinNum;
    
    public void SetupPackage(int pGemNum, int pCoinNum, TransferHandler tHandler)
    {
        gemNum = pGemNum;
        coinNum = pCoinNum;
        gemsLabel.Text = gemNum.ToString();
        coinsLabel.Text = coinNum.ToString();
        transferHandler = tHandler;

        purchaseBtn.ReleaseHandler += OnClick;
    }
    public void SetupPackage(Definition packageDef, TransferHandler tHandler)
    {
        gemsLabel.Text = packageDef.GetAttributeValue("price");
        coinsLabel.Text = packageDef.GetAttributeValue("quantity");
        // The amounts are parsed back from the label text, so price and quantity must be integer
        // strings or int.Parse throws.
        gemNum = int.Parse(gemsLabel.Text);
        coinNum = int.Parse(coinsLabel.Text);
        transferHandler = tHandler;

        purchaseBtn.ReleaseHandler += OnClick;
    }

    void OnClick(GameObject sender)
    {
        // transferHandler must be set by a SetupPackage call before the button is released.
        transferHandler.Invoke(gemNum, coinNum);
    }
}
