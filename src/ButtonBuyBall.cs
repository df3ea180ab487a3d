/*
 * Shows the ball cost from Data.C when the object starts, and switches between a go layout and a
 * buy-ball layout while a flag records which one is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

public class ButtonBuyBall : MonoBehaviour {

    [SerializeField]
    private GameObject _goLayout;
    [SerializeField]
    private GameObject _buyBallLayout;

    [SerializeField]
    private Text _coinValue;

    private bool _toGo = true;
    public bool ToGo {
        get { return _toGo; }
        set { _toGo = value; }
    }

	void Start () {
        _coinValue.text = Data.C.BallCost.ToString();
        
    }
	
	void Update () {
 
    }

    /// <summary>
    /// After this call exactly one of the two layouts is active. Setting ToGo directly changes only
    /// the flag and leaves both layouts as they are.
    /// </summary>
    public void SwitchButtonType(bool toGo) {
        _toGo = toGo;
        _goLayout.SetActive(_toGo);
        _buyBallLayout.SetActive(!_toGo);
    }
}
