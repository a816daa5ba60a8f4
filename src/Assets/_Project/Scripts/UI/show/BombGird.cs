/*
 * Bomb game enums; BombPropType values run 2, 3, 4 rather than starting from zero.
 */
using UnityEngine;

   public enum BombGirdType { Wall, Gird}

   public enum BombPropType { BombCount = 2, BombPowDis, BombSpeed}

   public enum Bomb_Direction { UP, DOWN, LEFT, RIGHT}

   public enum Bomb_State { Idle, Walk, Dead, Skill}
