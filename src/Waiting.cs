/*
 * Holds one player's waiting-room index, movement flag and position.
 */
using UnityEngine;
using Newtonsoft.Json;

public class Waiting
{
  public int PlayerIndex;
  public bool IsMoving;
  public Vector2 Pos;
}
