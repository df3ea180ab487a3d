/*
 * Moves the city backdrop 2 units down while gameplay runs and returns it to the local position
 * captured in Start on exit.
 */
using UnityEngine;

namespace Battle.Controllers
{
    public class BackgroundController : MonoBehaviour
    {
        [SerializeField] private GameObject _city;

        private Vector3 _startPosition;
        private const float DeltaMove = 2f;
        public void Start()
        {
            _startPosition = _city.transform.localPosition;
        }

        public void EnterGamePlay()
        {
            _city.transform.localPosition = new Vector3(_startPosition.x, _startPosition.y - DeltaMove, _startPosition.z);
        }

        public void ExitGamePlay()
        {
            _city.transform.localPosition = _startPosition;
        }
    }
}
