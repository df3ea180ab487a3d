/*
 * Lists the sound identifiers for gameplay hits, pickups and power-ups, gashapon, buttons and
 * popups, and the menu and in-game loops.
 */
using UnityEngine;

namespace Util {
    public enum AudioTag {
        /// <summary>
        /// Values are implicit from 0 in declaration order, so inserting or reordering members
        /// changes the numbers of later tags.
        /// </summary>
        BALL_HIT_BLOCK,
        BLOCK_DESTROY,
        BOUNCER,
        BUTTON,
        COLLECT_COIN,
        COUNT_DOWN,
        EARN_BALL_GASHAPON,
        EARN_COIN_SHOP,
        ERROR_1,
        GET_BALL,
        HOLD_MORE_THAN_5_S,
        HOLD_TO_AIM,
        LASER,
        PLAY_GASHAPON,
        POPUP,
        REDIRECT,
        SPLIT_BALL,
        SWITCH,
        HIGH_SCORE,
        MENU_LOOP,
        INGAME_LOOP,
        GASHAPON_COLLECT_ENERGY,
        CLOSE_POPUP,
        GASHAPON_GET_BALL,
        DIE,
        BOARD_CLEARED,
        MAGNET_USE
    }
}
