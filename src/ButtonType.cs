/*
 * Names the pad and keyboard buttons that input can bind to, and declares InputPred, a yes-or-no
 * test run against an InputHandler.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public enum ButtonType {
    A, B, X, Y, LB, RB, LT, RT, Menu, View,
    Up, Left, Right, Down,
    LeftMove, RightMove,
    ESC, Arrow,
}

public delegate bool InputPred(InputHandler handler);
