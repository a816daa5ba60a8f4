/*
 * Snake game enumerations for movement direction, game state and cell contents.
 */
using UnityEngine;

public enum SnakeDir {None, Up, Left, Down, Right}

public enum SnakeGameState { Normal, Dead}

public enum SnakeType {Body, Head, None, Food}
