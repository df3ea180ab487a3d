/*
 * Colors one Graphic with either an odd or an even color, chosen by the boolean passed to
 * SetColor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Others
{
    public class XListItemColor : MonoBehaviour
    {
        [SerializeField]
        private Graphic _target;
        [SerializeField]
        private Color _oddColor = Color.white;
        [SerializeField]
        private Color _evenColor = Color.black;

        public void SetColor(bool isEven)
        {
            _target.color = isEven ? _evenColor : _oddColor;
        }
    }
}
