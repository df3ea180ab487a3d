/*
 * Runs a board of 9 rows by 7 columns of blocks and items. Each turn,
 * AddNewRowAndMoveDownThenCheckLose spawns a weighted random row at row 0 and shifts every cell
 * down one row with tweens. It reports "lose" once any non-item piece reaches the bottom row.
 * Spawned pieces clear their own grid cell through OnDestroy and report hits through onBlockHit,
 * which raises the coin and ball events and queues spread-ball items for removal next turn. After
 * each settled change, the board, level, ball count and start position are copied into CacheData,
 * which LoadBlocksFromCache can rebuild from. BreakEndlessLoop drops a spread-ball item into the
 * predicted path of a stuck ball.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Battle.Components;
using Data;
using DG.Tweening;
using Profile;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Random = UnityEngine.Random;

namespace Battle.Controllers
{
    public class BlockGenerator : MonoBehaviour
    {
        public const int Columns = 7;
        public const int Rows = 9;
        public const float Block_Width = 1.52f;
        public const float Block_Height = 1.52f;
        public const float Space_X = 0.2f;
        public const float Space_Y = 0.2f;
        public const float Block_FadeInSeconds = 0.2f;
        public const float Block_MoveInSeconds = 0.5f;
        /// <summary>
        /// Grid_Width is the cell pitch, equal to Block_Width plus Space_X (1.52 + 0.2). Every
        /// position and tween distance on the board is a multiple of it.
        /// </summary>
        private const float Grid_Width = 1.72f;

        public BallController BallController;
        public GameObject[] Blocks;
        public Text HpPrefab;
        public Transform HpParent;
        [SerializeField]
        private Text _textLevel;
        [SerializeField]
        private Transform _startPosition;
        [SerializeField]
        private RectTransform _canvas;
        [SerializeField]
        private Camera _gameplayCamera;

        /// <summary>
        /// Canvas-unit height of one grid row, measured in Start. HP texts live on the canvas, so
        /// they move by this amount while their blocks move by Grid_Width.
        /// </summary>
        private float _rowDeltaHeight;
        private int _level = 0;
        private int _blockDestroyed;

        /// <summary>
        /// Indexed [row, col]. Row 0 is the top, where new rows spawn, and GetPositionInGrid lowers
        /// local y as the row grows.
        /// </summary>
        private IBlock[,] _grid = new IBlock[Rows, Columns];
        /// <summary>
        /// Items destroyed at the start of the next turn by removeOutdatedItems.
        /// </summary>
        private List<IBlock> _outdatedItems = new List<IBlock>();
        /// <summary>
        /// Spread-ball items placed by BreakEndlessLoop, whether or not they landed inside the
        /// grid. They are destroyed next turn or on Reset.
        /// </summary>
        private List<IBlock> _outgridItems = new List<IBlock>();
        /// <summary>
        /// Passed to UpdateCollision on every Block as it spawns.
        /// </summary>
        public bool ForceBlockToTrigger;
        private LevelData _levelData = new LevelData();

        public int Level
        {
            get { return _level; }
        }

        public IBlock[,] Grid
        {
            get { return _grid; }
        }

        public LevelData CacheData
        {
            get { return _levelData; }
        }

        /// <summary>
        /// Counts the rows that hold at least one non-item piece. For example, blocks in 2 rows
        /// give 9 - 7 = 2. A result of 0 means no blocks remain.
        /// </summary>
        public int AvaiableRow
        {
            get
            {
                int emptyRows = 0;
                for (int i = 0; i < Rows; ++i)
                {
                    if (isRowEmpty(i))
                    {
                        ++emptyRows;
                    }
                }

                return Rows - emptyRows;
            }
        }

        public Action<Vector3, int> OnCoinCollected;
        public Action<Vector3, int> OnBallCollected;
        public Action OnBoardCleared;

        /// <summary>
        /// Projects the camera position and a point one cell (1.72) higher into viewport space to
        /// get a row's share of the screen height. For example, a 0.1 share on a 1920-high canvas
        /// gives a _rowDeltaHeight of 192. This has to run before the first row shift.
        /// </summary>
        public void Start()
        {
            _textLevel.gameObject.SetActive(false);
            Vector3 worldPos = _gameplayCamera.transform.position;
            Vector2 vpPos = _gameplayCamera.WorldToViewportPoint(worldPos);

            worldPos.y += Grid_Width;
            Vector2 vpNewPos = _gameplayCamera.WorldToViewportPoint(worldPos);
            float vpHeight = vpNewPos.y - vpPos.y;

            _rowDeltaHeight = vpHeight * _canvas.sizeDelta.y;
        }

        public void Init()
        {
            _textLevel.gameObject.SetActive(true);
        }

        /// <summary>
        /// _level is raised first, so the new row's weights, block values and boss colours use the
        /// new level. Outdated items go before anything is spawned or shifted.
        /// </summary>
        public string AddNewRowAndMoveDownThenCheckLose()
        {
            ++_level;
            displayLevel();

            removeOutdatedItems();

            BlockData[] rowData = generateNewRow();
            for (int i = 0, cnt = rowData.Length; i < cnt; ++i)
            {
                spawnBlockAt(rowData[i], 0, i);
            }

            // Y-Position change
            for (int i = Rows - 1; i >= 1; --i)
            {
                for (int j = 0; j < Columns; ++j)
                {
                    // Walking from the bottom up copies each row into the one below before that
                    // source is overwritten. The row just spawned at row 0 therefore ends at row
                    // 1, and row 0 is left empty.
                    var item = _grid[i, j] = _grid[i - 1, j];
                    _grid[i - 1, j] = null;
                    if (item != null)
                    {
                        item.Y += 1;

                        // Starts after 0.3 s (0.5 × 0.6) and lasts 0.5 s, so the slide follows the
                        // 0.2 s scale-in of the new row.
                        item.gameObject.transform.DOLocalMoveY(
                                item.gameObject.transform.localPosition.y - Grid_Width,
                                Block_MoveInSeconds)
                            .SetDelay(Block_MoveInSeconds * 0.6f);

                        if (item is Block)
                        {
                            var block = (Block) item;
                            // The HP text moves by the canvas-space row height so it stays over
                            // its block.
                            block.Text.transform.DOLocalMoveY(
                                    block.Text.gameObject.transform.localPosition.y - _rowDeltaHeight,
                                    Block_MoveInSeconds)
                                .SetDelay(Block_MoveInSeconds * 0.6f);
                        }
                    }
                }
            }
            G.ProfileService.CheckBlockClearedOneShot();

            // Checked after the shift: any non-item piece now in row 8 loses the game, while items
            // there do not count. The snapshot is only refreshed when play continues.
            if (!isLastRowEmpty())
            {
                return "lose";
            }

            cacheData();
            return "continue";
        }

        /// <summary>
        /// Coroutine that clears rows from the bottom of the range upward, one row every 0.06 s.
        /// end is clamped to the last row: rowIdx 6 with count 5 gives 11 &gt; 9, so end is 8 and
        /// rows 8, 7 and 6 are cleared. Destroyed pieces null their own cells through OnDestroy.
        /// The snapshot is taken only after a further 0.4 s wait.
        /// </summary>
        public IEnumerator RemoveRows(int rowIdx, int count, bool needCollectBall)
        {
            int end = rowIdx + count > Rows ? Rows - 1 : rowIdx + count - 1;

            for (int i = end; i >= rowIdx; --i)
            {
                for (int j = 0; j < Columns; ++j)
                {
                    if (_grid[i, j] != null)
                    {
                        var item = _grid[i, j];

                        // With needCollectBall set, add-ball items are collected instead of
                        // destroyed. Every other piece is destroyed.
                        if (needCollectBall && item is ItemAddBall)
                        {
                            var ballItem = item as ItemAddBall;
                            ballItem.Collect();
                        }
                        else
                        {
                            item.Destroy();
                        }
                    }
                }

                yield return new WaitForSeconds(0.06f);
            }

            yield return new WaitForSeconds(Block_MoveInSeconds * 0.8f);

            cacheData();

            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Rebuilds the board cell by cell from a snapshot. A block is spawned from MainData, whose
        /// Value holds its start level, and CurrentValue then restores the health it had when
        /// saved. RecallHealthChange is called after each restored value.
        /// </summary>
        public void LoadBlocksFromCache(LevelData data)
        {
            _level = data.Level;
            displayLevel();

            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Columns; ++j)
                {
                    IBlockCache cachedBlock = data.Grid[i, j];
                    if (!cachedBlock.IsNull)
                    {
                        spawnBlockAt(cachedBlock.MainData, i, j);
                        if (_grid[i, j] != null && _grid[i, j] is Block)
                        {
                            var block = _grid[i, j] as Block;
                            block.Value = cachedBlock.CurrentValue;
                            block.RecallHealthChange();
                        }
                    }
                }
            }

            cacheData();
        }

        /// <summary>
        /// Writes into the existing IBlockCache objects instead of allocating new ones. For items
        /// only Type is updated. For blocks, CurrentValue takes the live value and MainData.Value
        /// the start level, which is what LoadBlocksFromCache reads back.
        /// </summary>
        private void cacheData()
        {
            _levelData.CurrentBallId = G.ProfileService.CurrentBallData().Id;
            _levelData.BallCount = this.BallController.ListBallCount;
            _levelData.Level = _level;

            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Columns; ++j)
                {
                    IBlockCache cache = _levelData.Grid[i, j];
                    if (_grid[i, j] == null)
                    {
                        cache.IsNull = true;
                    }
                    else
                    {
                        cache.IsNull = false;
                        cache.MainData.Type = _grid[i, j].Type;

                        if (_grid[i, j] is Block)
                        {
                            var block = _grid[i, j] as Block;
                            cache.CurrentValue = block.Value;
                            cache.MainData.Value = block.StartLevel;
                        }
                    }
                }
            }

            _levelData.LastStartPosition = BallController.StartPosition.position;
        }

        /// <summary>
        /// Builds a piece and wires its OnDestroy. It places the piece at the cell's local position
        /// and scales it in from zero over 0.2 s. A Block's HP text is placed at the block's canvas
        /// position plus a shape-dependent offset. The grid cell is written only for rows 0 to 8. A
        /// row outside that range, possible from BreakEndlessLoop, leaves the piece off the grid.
        /// col is not range-checked.
        /// </summary>
        private IBlock spawnBlockAt(BlockData data, int row, int col)
        {
            var block = makeBlockWithData(data);
            if (block == null)
            {
                return null;
            }

            // Clears the cell that holds the target. The break leaves only the inner loop, so
            // later rows are still scanned. When a Block goes and no row holds a non-item piece
            // any more, the board-cleared sound plays and OnBoardCleared is raised.
            block.OnDestroy = delegate (IBlock target)
            {
                if (target is Block)
                {
                    G.ProfileService.AddBlockClearedOneShot(1);
                }
                
                for (int i = 0; i < Rows; ++i)
                {
                    for (int j = 0; j < Columns; ++j)
                    {
                        if (_grid[i, j] == target)
                        {
                            _grid[i, j] = null;
                            break;
                        }
                    }
                }

                if (target is Block && AvaiableRow == 0)
                {
                    SoundManager.Instance.PlayOneShot(AudioTag.BOARD_CLEARED);

                    if (OnBoardCleared != null)
                    {
                        OnBoardCleared();
                    }
                }
            };

            block.X = col;
            block.Y = row;
            block.gameObject.transform.SetParent(_startPosition.parent, false);
            block.gameObject.transform.localPosition = GetPositionInGrid(row, col);
 
            block.gameObject.transform.localScale = Vector3.zero;
            block.gameObject.transform.DOScale(Vector3.one, Block_FadeInSeconds);

            if (block is Block)
            {
                var b = block as Block;
                b.Text.transform.localPosition = worldPositionToCanvas(block.gameObject.transform.position)
                    + calcOffsetForLevelBlock(b.Text.GetComponent<RectTransform>().sizeDelta.y, b.Type);
                b.Text.transform.localScale = Vector3.zero;
                b.Text.gameObject.transform.DOScale(Vector3.one, Block_FadeInSeconds);

                b.UpdateCollision(ForceBlockToTrigger);
            }

            if (row >= 0 && row < Rows)
            {
                _grid[row, col] = block;
            }

            return block;
        }

        /// <summary>
        /// Returns false when no placement is found, which getIndexCanBreakEndlessLoop signals with
        /// Vector2.zero. The grid index uses the rounded row, but the piece is then moved to the
        /// unrounded row so it sits where the ball is predicted to pass. Every such piece goes into
        /// _outgridItems, so it is removed next turn.
        /// </summary>
        public bool BreakEndlessLoop(Ball stuckedBall)
        {
            Vector2 gridPosition = getIndexCanBreakEndlessLoop(stuckedBall);
            if (gridPosition == Vector2.zero)
            {
                return false;
            }

            BlockData blockData = new BlockData();
            blockData.Type = BlockDataType.SpreadBall;
            blockData.Value = 0;

            int spawnRow = Mathf.RoundToInt(gridPosition.x);
            int spawnCol = Mathf.RoundToInt(gridPosition.y);

            IBlock block = spawnBlockAt(blockData, spawnRow, spawnCol);
            if (block != null)
            {
                _outgridItems.Add(block);
                Vector3 localPos = GetPositionInGrid(gridPosition.x, gridPosition.y);
                block.gameObject.transform.localPosition = localPos;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Accepts fractional rows and columns. For example, row 2, col 3 gives x = start.x + 5.16
        /// and y = start.y - 3.44.
        /// </summary>
        public Vector3 GetPositionInGrid(float row, float col)
        {
            return new Vector3(
                _startPosition.localPosition.x + col * Grid_Width,
                _startPosition.localPosition.y - row * Grid_Width,
                _startPosition.localPosition.z);
        }

        /// <summary>
        /// Destroys every piece with ForceDestroy, empties the snapshot and sets the level back to
        /// 0.
        /// </summary>
        public void Reset()
        {
            forceClearGrid();
            resetAllValues();
        }

        private void resetAllValues()
        {
            _level = 0;
            displayLevel();
        }

        /// <summary>
        /// Each grid cell is set to null here right after its ForceDestroy call.
        /// </summary>
        private void forceClearGrid()
        {
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Columns; ++j)
                {
                    IBlock item = _grid[i, j];
                    if (item != null)
                    {
                        item.ForceDestroy();
                        _grid[i, j] = null;
                    }
                }
            }

            for (int i = 0, cnt = _outgridItems.Count; i < cnt; ++i)
            {
                IBlock item = _outgridItems[i];
                if (item != null)
                {
                    item.ForceDestroy();
                }
            }
            _outgridItems.Clear();

            for (int i = 0, cnt = _outdatedItems.Count; i < cnt; ++i)
            {
                IBlock item = _outdatedItems[i];
                if (item != null)
                {
                    item.ForceDestroy();
                }
            }
            _outdatedItems.Clear();
            
            _levelData.Clear();
        }

        /// <summary>
        /// Projects the ball to the middle column (col = 3) and finds the row it will reach there.
        /// Example: ball at column 1 moving (2, 1): deltaX = 2*1.72/2 = 1.72, deltaY = -1, so the
        /// row is the ball row minus 1.
        /// </summary>
        private Vector2 getIndexCanBreakEndlessLoop(Ball stuckedBall)
        {
            // convertWorldPositionToGrid returns (col, row), so ballIndex.x is a column and
            // ballIndex.y a row. The Vector2 returned from this method is (row, col).
            Vector2 ballIndex = convertWorldPositionToGrid(stuckedBall.transform.position);
            Vector2 velocity = stuckedBall.Velocity;

            int row = 0;
            int col = (Columns - 1) / 2;
            float deltaX = ((col - ballIndex.x) * Grid_Width) / velocity.x;
            float deltaY = -velocity.y * deltaX / Grid_Width;
            row = Mathf.RoundToInt(ballIndex.y + deltaY);
            // A predicted row outside the grid yields a position in the middle column. It yields
            // zero if an off-grid spread ball already sits at that rounded row, whose Y
            // spawnBlockAt set to the same rounded value.
            if (row < 0 || row >= Rows)
            {
                // Break endless loop by spawn block when near board.
                for (int i = 0; i < _outgridItems.Count; ++i)
                {
                    if (_outgridItems[i] != null && _outgridItems[i].Y == row)
                    {
                        return Vector2.zero;
                    }
                }

                return new Vector2(ballIndex.y + deltaY, col);
            }

            // Break endless loop by move column index.
            if (_grid[row, col] != null)
            {
                if (_grid[row, col] is ItemSpreadBall)
                {
                    return Vector2.zero;
                }

                // Searches outward from the middle (col-1, col+1, col-2, col+2 and so on) for a
                // free cell in the same row. If none is free, the occupied middle cell is kept.
                for (int i = 2; i <= Columns; ++i)
                {
                    // For i = 2 through 7, newCol takes the values 2, 4, 1, 5, 0, 6 in turn.
                    int sign = ((i & 1) == 0) ? -1 : 1;
                    int newCol = col + (i >> 1) * sign;
                    if (newCol < 0 || newCol >= Columns)
                    {
                        continue;
                    }

                    if (_grid[row, newCol] == null)
                    {
                        col = newCol;
                        break;
                    }
                }
            }

            // The row stays fractional. BreakEndlessLoop rounds it only for the grid index.
            Vector2 gridPosition = new Vector2(ballIndex.y + deltaY, col);
            return gridPosition;
        }

        /// <summary>
        /// Works in the local space of _startPosition's parent. A point 3.44 to the right of the
        /// start and 1.72 below it gives (2, 1).
        /// </summary>
        private Vector2 convertWorldPositionToGrid(Vector3 worldPos)
        {
            var localPos = _startPosition.parent.InverseTransformPoint(worldPos);
            float col = (localPos.x - _startPosition.localPosition.x) / Grid_Width;
            float row = (_startPosition.localPosition.y - localPos.y) / Grid_Width;
            return new Vector2(col, row);
        }

        /// <summary>
        /// Returns the HP text offset in canvas units, scaled by 100. Triangle types 1 and 2 push
        /// the text down and types 3 and 4 push it up. Variants 2 and 3 shift it 30 to the right.
        /// For example, BlockNormalTriangle_1 with a text height of 40 gives (-0.2, -0.76 + 0.2 +
        /// 0.05) × 100 = (-20, -51). Every other type gets (-3, -3).
        /// </summary>
        private Vector2 calcOffsetForLevelBlock(float height, BlockDataType type)
        {
            if (type == BlockDataType.BlockBossTriangle_1
                || type == BlockDataType.BlockBossTriangle_2
                || type == BlockDataType.BlockNormalTriangle_1
                || type == BlockDataType.BlockNormalTriangle_2)
            {
                float offsetX = 0;
                if (type == BlockDataType.BlockBossTriangle_2
                    || type == BlockDataType.BlockNormalTriangle_2)
                {
                    offsetX = 0.3f;
                }
                return new Vector2(-0.2f + offsetX, -0.76f + height / 200 + 0.05f) * 100f;
            }
            else if (type == BlockDataType.BlockBossTriangle_3
                    || type == BlockDataType.BlockBossTriangle_4
                    || type == BlockDataType.BlockNormalTriangle_3
                    || type == BlockDataType.BlockNormalTriangle_4)
            {
                float offsetX = 0;
                if (type == BlockDataType.BlockBossTriangle_3
                    || type == BlockDataType.BlockNormalTriangle_3)
                {
                    offsetX = 0.3f;
                }
                return new Vector2(-0.2f + offsetX, 0.76f - height / 200 - 0.20f) * 100f;
            }

            return new Vector2(-0.03f, -0.03f) * 100f;
        }

        /// <summary>
        /// True when the second-to-last row holds a non-item piece.
        /// </summary>
        private bool isLastRowAlmostReached()
        {
            return !isRowEmpty(Rows - 2);
        }

        private bool isLastRowEmpty()
        {
            return isRowEmpty(Rows - 1);
        }

        /// <summary>
        /// Null cells and items both count as empty, so a row is empty when it has no block.
        /// </summary>
        private bool isRowEmpty(int index)
        {
            for (int i = 0, cnt = Columns; i < cnt; ++i)
            {
                if (_grid[index, i] != null && !isItem(_grid[index, i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Row Rows-2 is the row that this turn's shift moves into the bottom row. When it holds no
        /// block, its items are queued for destruction. Queued and off-grid items are then
        /// destroyed, and both lists are cleared only after both loops finish.
        /// </summary>
        private void removeOutdatedItems()
        {
            if (isRowEmpty(Rows - 2))
            {
                for (int i = 0, cnt = Columns; i < cnt; ++i)
                {
                    IBlock item = _grid[Rows - 2, i];
                    if (item != null && isItem(item))
                    {
                        _outdatedItems.Add(item);
                    }
                }
            }

            for (int i = 0, cnt = _outdatedItems.Count; i < cnt; ++i)
            {
                _outdatedItems[i].Destroy();
            }

            for (int i = 0, cnt = _outgridItems.Count; i < cnt; ++i)
            {
                IBlock item = _outgridItems[i];
                if (item != null)
                {
                    item.Destroy();
                }
            }

            _outdatedItems.Clear();
            _outgridItems.Clear();
        }

        /// <summary>
        /// A null block counts as an item.
        /// </summary>
        private bool isItem(IBlock block)
        {
            if (block == null)
            {
                return true;
            }

            return isItem(block.Type);
        }

        private bool isItem(BlockDataType type)
        {
            return type == BlockDataType.Coin || type == BlockDataType.ItemAddBall || type == BlockDataType.SpreadBall;
        }

        /// <summary>
        /// Null and spread-ball pieces return true.
        /// </summary>
        private bool needRemoveWhenEndTurn(IBlock block)
        {
            if (block == null)
            {
                return true;
            }

            return needRemoveAtEndTurn(block.Type);
        }

        private bool needRemoveAtEndTurn(BlockDataType type)
        {
            return type == BlockDataType.SpreadBall;
        }
        
        /// <summary>
        /// Set as OnHit on every piece by makeBlockWithData. A spread ball is queued once for
        /// removal next turn, guarded by the Contains check. Coins and add-ball items each raise
        /// their event with the piece's position and an amount of 1. Hits on a Block raise nothing
        /// here.
        /// </summary>
        private void onBlockHit(IBlock block)
        {
            if (needRemoveWhenEndTurn(block) && !_outdatedItems.Contains(block))
            {
                _outdatedItems.Add(block);
            }

            if (block is Coin)
            {
                if (OnCoinCollected != null)
                {
                    OnCoinCollected(block.gameObject.transform.position, 1);
                }
            }
            else if (block is ItemAddBall)
            {
                if (OnBallCollected != null)
                {
                    OnBallCollected(block.gameObject.transform.position, 1);
                }
            }
            else if (block is Block)
            {
            }
        }

        /// <summary>
        /// Returns null for null data. It clones the first prefab in Blocks whose Type matches. A
        /// Block gets its own HP text under HpParent and its starting value from blockData.Value.
        /// Blocks and add-ball items are registered in GameObjectMapper so they can be found from
        /// their GameObject.
        /// </summary>
        private IBlock makeBlockWithData(BlockData blockData)
        {
            if (blockData == null)
            {
                return null;
            }

            GameObject blockObj = Assets.Clone(getBlockPrefabByBlockType(blockData.Type));

            IBlock block = blockObj.gameObject.GetComponent<IBlock>();
            if (block != null)
            {
                block.OnHit = this.onBlockHit;
            }

            if (block is Block)
            {
                var newBlock = block as Block; 

                GameObject hpObj = Assets.Clone(HpPrefab.gameObject);
                hpObj.gameObject.transform.SetParent(HpParent, false);
                Text hpText = hpObj.GetComponent<Text>();
                hpText.color = C.TextBlockColor;
                newBlock.Text = hpText;

                BossBlockColor boss = blockObj.GetComponent<BossBlockColor>();
                if (boss != null)
                {
                    // Boss colours advance every 10 levels and repeat after 8. Level 25 gives (2)
                    // % 8 = 2, and level 85 gives 8 % 8 = 0.
                    boss.Color = (BossBlockColor.ColorType)((_level / 10) % 8);
                }

                newBlock.Init(blockData.Value);

                GameObjectMapper.Instance.Add(newBlock.gameObject, newBlock);
            }
            else if (block is ItemAddBall)
            {
                var blockItem = block as ItemAddBall;

                GameObjectMapper.Instance.Add(blockItem.gameObject, blockItem);
            }

            return block;
        }

        /// <summary>
        /// Returns one weight per input type, in the same order, so a WeightedChoice index maps
        /// straight back into the list passed in. A level-specific weight wins, then the default
        /// weight, and otherwise the weight is 0. An empty or null list gives an empty result.
        /// </summary>
        private List<float> getBlockWeights(List<BlockDataType> blocks)
        {
            List<float> weights = new List<float>();
            if (blocks != null && blocks.Count > 0)
            {
                IList<BlockWeightByType> defWeights = G.DataService.GetDefaultBlockWeights();
                Level levelData = G.DataService.GetDataForLevel(_level);

                for (int i = 0; i < blocks.Count; ++i)
                {
                    float weight = 0;
                    bool found = false;
                    if (levelData.BlockWeights != null && levelData.BlockWeights.Count > 0)
                    {
                        foreach (var bw in levelData.BlockWeights)
                        {
                            if (bw.BlockType == blocks[i])
                            {
                                weight = bw.Weight;
                                found = true;
                                break;
                            }
                        }
                    }

                    if (!found && defWeights != null && defWeights.Count > 0)
                    {
                        foreach (var dbw in defWeights)
                        {
                            if (dbw.BlockType == blocks[i])
                            {
                                weight = dbw.Weight;
                                break;
                            }
                        }
                    }

                    weights.Add(weight);
                }
            }

            return weights;
        }

        /// <summary>
        /// Puts an add-ball item in one random column. Each other column then draws block, coin,
        /// item or empty from the level's four weights, in that order, which matches switch cases 0
        /// to 3. A block's Value is the current level.
        /// </summary>
        private BlockData[] generateNewRow()
        {
            Level currLevelData = G.DataService.GetDataForLevel(_level);

            BlockData[] rowData = new BlockData[Columns];
            rowData[XRandom.Range(0, Columns)] = new BlockData()
            {
                Type = BlockDataType.ItemAddBall,
                Value = 0
            };

            var normalBlockWeights = getBlockWeights(C.NormalBlocks);
            var bossBlockWeights = getBlockWeights(C.BossBlocks);
            var itemBlockWeights = getBlockWeights(C.Items);

            List<float> weights = new List<float> {
                currLevelData.BlockWeight,
                currLevelData.CoinWeight,
                currLevelData.ItemWeight,
                currLevelData.EmptyWeight,
            };

            for (int i = 0; i < Columns; ++i)
            {
                if (rowData[i] != null)
                {
                    // Has ball
                    continue;
                }

                switch (RandomHelper.WeightedChoice(weights))
                {
                    // Block (normal, boss)
                    case 0:
                        // On special levels a drawn block becomes a boss block whenever
                        // XRandom.NextBool returns true.
                        if (isSpecialLevel() && XRandom.NextBool())
                        {
                            rowData[i] = new BlockData()
                            {
                                Type = C.BossBlocks[RandomHelper.WeightedChoice(bossBlockWeights)],
                                Value = _level,
                            };
                        }
                        else
                        {
                            rowData[i] = new BlockData()
                            {
                                Type = C.NormalBlocks[RandomHelper.WeightedChoice(normalBlockWeights)],
                                Value = _level,
                            };
                        }
                        break;

                    // Coin
                    case 1:
                        rowData[i] = new BlockData()
                        {
                            Type = BlockDataType.Coin,
                            Value = 0
                        };
                        break;

                    // Item
                    case 2:
                        rowData[i] = new BlockData()
                        {
                            Type = C.Items[RandomHelper.WeightedChoice(itemBlockWeights)],
                            Value = 0
                        };
                        break;

                    // Empty
                    case 3:
                        rowData[i] = null;
                        break;
                }
            }

            return rowData;
        }

        // Boss work every 10 levels
        private bool isSpecialLevel()
        {
            // _level is raised before generateNewRow runs, so the first row uses level 1 and boss
            // rows can appear at levels 10, 20 and so on.
            return _level % 10 == 0;
        }

        /// <summary>
        /// Uses Camera.main rather than _gameplayCamera. It maps viewport 0..1 onto a canvas
        /// centred on the origin. On a 1080 × 1920 canvas, viewport (0.75, 0.5) becomes (270, 0).
        /// </summary>
        private Vector2 worldPositionToCanvas(Vector3 worldPosition)
        {
            Vector3 vportPos = Camera.main.WorldToViewportPoint(worldPosition);
            return new Vector2((vportPos.x * _canvas.sizeDelta.x) - (_canvas.sizeDelta.x * 0.5f), (vportPos.y * _canvas.sizeDelta.y) - (_canvas.sizeDelta.y * 0.5f));
        }

        private void displayLevel()
        {
            _textLevel.text = _level.ToString();
        }

        /// <summary>
        /// Throws InvalidOperationException when no prefab in Blocks has a matching Type.
        /// </summary>
        private GameObject getBlockPrefabByBlockType(BlockDataType type)
        {
            for (int i = 0, cnt = Blocks.Length; i < cnt; ++i)
            {
                if (Blocks[i].GetComponent<IBlock>().Type == type)
                {
                    return Blocks[i];
                }
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Value is the starting level for blocks and 0 for items.
        /// </summary>
        public class BlockData
        {
            public BlockDataType Type;
            public int Value;
        }

        /// <summary>
        /// Snapshot of a running board. Clear resets the counters, flags and cells but leaves
        /// LastStartPosition and HasSaved as they were.
        /// </summary>
        public class LevelData
        {
            public string CurrentBallId;
            public int BallCount;
            public int Level;
            public IBlockCache[,] Grid;
            public bool IsOneMoreChance;
            public bool IsShowHighScore;
            public bool IsDoOMC;
            public Vector3 LastStartPosition;
            public bool HasSaved;

            public LevelData()
            {               
                Grid = new IBlockCache[Rows, Columns];
                for (int i = 0; i < Rows; ++i)
                {
                    for (int j = 0; j < Columns; ++j)
                    {
                        Grid[i, j] = new IBlockCache();
                    }
                }
            }

            public void Clear()
            {
                CurrentBallId = string.Empty;
                BallCount = 0;
                Level = 0;

                for (int i = 0; i < Rows; ++i)
                {
                    for (int j = 0; j < Columns; ++j)
                    {
                        Grid[i, j] = new IBlockCache();
                    }
                }

                IsOneMoreChance = false;
                IsShowHighScore = false;
                IsDoOMC = false;
            }
        }

        /// <summary>
        /// Starts empty (IsNull set to true). MainData is always allocated so cacheData can write
        /// into it.
        /// </summary>
        public class IBlockCache
        {
            public bool IsNull;
            public BlockData MainData;
            public int CurrentValue;

            public IBlockCache()
            {
                IsNull = true;
                MainData = new BlockData();
            }
        }

        public enum BlockDataType
        {
            BlockNormalSquare,
            BlockNormalTriangle_1,
            BlockNormalTriangle_2,
            BlockNormalTriangle_3,
            BlockNormalTriangle_4,
            BlockBossSquare,
            BlockBossTriangle_1,
            BlockBossTriangle_2,
            BlockBossTriangle_3,
            BlockBossTriangle_4,
            ItemAddBall,
            SpreadBall,
            Coin,
        }
    }
}
