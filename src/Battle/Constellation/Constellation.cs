/*
 * Draws a constellation as stars plus connecting lines, either as UI lines or as world
 * LineRenderers depending on _isUI. Each star index owns its own set of lines in _listLineData.
 * Activating a star spawns a new line object for each of those lines under _rootLines.
 * GetStarCount gives a fixed star count per constellation type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Util;

namespace Battle.Constellation
{
    public class Constellation : MonoBehaviour
    {
        [SerializeField]
        private bool _isUI = false;
        [SerializeField]
        private ConstellationType _type;

        [Header ("Stars Info")]
        [SerializeField]
        private List<Star> _listStar;

        [Space]
        [Header("Lines Info")]
        [SerializeField]
        private Transform _rootLines;
        [SerializeField]
        private GameObject _linePrefab;

        /// <summary>
        /// The lines drawn when the star at the same index in the star list is activated; each line
        /// joins two transforms.
        /// </summary>
        [System.Serializable]
        public class LineData
        {
            [System.Serializable]
            public class Line
            {
                public Transform StartPoint;
                public Transform EndPoint;
            }
            public Line[] _lines;
        }

        [SerializeField]
        private List<LineData> _listLineData;
        private int _currentStarActiveIndex = 0;

        public int CurrentStartActiveIndex {
            get { return _currentStarActiveIndex; }
            set { _currentStarActiveIndex = value; }
        }

        public List<Star> ListStars{
            get { return _listStar; }
        }

        private static string TAG = "Cosntellation";

        // Use this for initialization
        void Start()
        {
            // Only the UI variant rebuilds itself on Start; the world variant waits for SetActive
            // or SetUnlock.
            if (_isUI)
            {
                //Destroy LINES before create lines
                foreach (Transform child in _rootLines)
                {
                    // Old lines are cleared first because activeLines always instantiates new
                    // ones, and redrawing would otherwise stack duplicates.
                    Destroy(child.gameObject);
                }

                if (_listStar != null)
                {
                    int numberStars = _listStar.Count;
                    for (int i = 0; i < numberStars; i++)
                    {
                        // Every star is shown regardless of progress; only the lines reflect which
                        // stars have been reached.
                        _listStar[i].SetActive(true);
                        // The enum value of _type is compared with the profile's current
                        // constellation Id. All lines are drawn for constellations before the
                        // current one.
                        if ((int)_type < G.ProfileService.CurrentConstellation.Id)
                        {
                            activeLines(i);
                        }
                        else
                        {
                            if ((int)_type == G.ProfileService.CurrentConstellation.Id)
                            {
                                // In the current constellation, lines are drawn for stars 0
                                // through CurrentIndex inclusive; for example, CurrentIndex 2
                                // draws the lines of stars 0, 1 and 2.
                                if (i <= G.ProfileService.CurrentConstellation.CurrentIndex)
                                {
                                    activeLines(i);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lights one star and adds its lines without touching the others, so calling it twice for
        /// the same index draws its lines twice.
        /// </summary>
        public void SetUnlock(int index)
        {
            _listStar[index].SetActive(true);
            activeLines(index);
        }
        
        /// <summary>
        /// Shows stars 0 through index, hides the rest and draws lines for each shown star. An
        /// index at or past the star count does nothing, and existing lines are not cleared first.
        /// </summary>
        public void SetActive(int index)
        {
            if (_listStar != null)
            {
                int numberStars = _listStar.Count;
                if (index < numberStars)
                {
                    for (int i = 0; i < numberStars; i++)
                    {
                        if (i <= index)
                        {
                            _listStar[i].SetActive(true);
                            activeLines(i);
                        }
                        else
                        {
                            _listStar[i].SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns every star on and leaves the lines as they are.
        /// </summary>
        public void Blink()
        {
            foreach(Star star in ListStars)
            {
                star.SetActive(true);
            }
        }

        void activeLines(int index)
        {
            // _listLineData needs an entry for every star index passed here, or this indexing
            // throws.
            var numberLine = _listLineData[index]._lines.Length;
            for (int i = 0; i < numberLine; i++)
            {
                GameObject newLine = Object.Instantiate(_linePrefab);
                newLine.SetActive(true);
                // UI lines copy each endpoint's RectTransform anchoredPosition. World lines use
                // the endpoints' world positions and draw on the Star sorting layer.
                if (_isUI)
                {
                    var line = newLine.GetComponent<UILineRenderer>();
                    line.Points = new Vector2[2];
                    line.Points[0] = _listLineData[index]._lines[i].StartPoint.GetComponent<RectTransform>().anchoredPosition;
                    line.Points[1] = _listLineData[index]._lines[i].EndPoint.GetComponent<RectTransform>().anchoredPosition;
                }
                else
                {
                    LineRenderer line = newLine.GetComponent<LineRenderer>();
                    line.sortingLayerName = "Star";
                    line.SetPosition(0, _listLineData[index]._lines[i].StartPoint.position);
                    line.SetPosition(1, _listLineData[index]._lines[i].EndPoint.position);
                }

                _rootLines.AddChildByObject(newLine);
            }
        }

        /// <summary>
        /// Ids with no matching case return 0; the counts are fixed here rather than read from a
        /// star list.
        /// </summary>
        public static int GetStarCount(int id)
        {
            int numberStar = 0;

            switch((ConstellationType)id)
            {
                case ConstellationType.ARIES:
                    numberStar = 4;
                    break;
                case ConstellationType.TAURUS:
                    numberStar = 10;
                    break;
                case ConstellationType.GEMINI:
                    numberStar = 11;
                    break;
                case ConstellationType.CANCER:
                    numberStar = 5;
                    break;
                case ConstellationType.LEO:
                    numberStar = 9;
                    break;
                case ConstellationType.VIRGO:
                    numberStar = 13;
                    break;
                case ConstellationType.LIBRA:
                    numberStar = 8;
                    break;
                case ConstellationType.SCORPIO:
                    numberStar = 15;
                    break;
                case ConstellationType.SAGITTARIUS:
                    numberStar = 22;
                    break;
                case ConstellationType.CAPRICORN:
                    numberStar = 11;
                    break;
                case ConstellationType.AQUARIUS:
                    numberStar = 13;
                    break;
                case ConstellationType.PISCES:
                    numberStar = 17;
                    break;
            }
            return numberStar;
        }
    }
}
