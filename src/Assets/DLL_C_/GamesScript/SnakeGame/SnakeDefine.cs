/*
 * Declares an empty SnakeDefine class with no members or behaviour.
 */
using UnityEngine;


public class SnakeDefine{}
