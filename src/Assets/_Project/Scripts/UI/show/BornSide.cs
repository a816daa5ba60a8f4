/*
 * Shared enumerations for several mini-games, covering sides, tile, bullet, enemy and prop kinds,
 * directions and states, plus one callback delegate that takes a GameObject.
 */
using UnityEngine;

public enum BornSide { Left, Right}

public enum BrickType { ENone, Brick, Grass, Ferrum, Water}

public enum BulletType { Normal, Shot, Penetrate, Multiple, Cut, Bomb}

public enum EnemyType { Enemy1, Enemy2, Enemy3, Enemy4}

public enum ImageType { Skill, Prop, New}

public enum MBulletType { None, Normal, Moon, Shot, Penetrate, Circle, BossType}

/// <summary>
/// Values are explicit and start at 1, so casting 0 gives no named member.
/// </summary>
public enum MMonster { MonNormal = 1, MonCurve = 2, MonFollow = 3, MonShoot = 4, MonBoss = 5, MonAcc = 6}

public enum MMoveState { Walk, Idle, Skill, Dead}

/// <summary>
/// Numbered from 1; Normal through CircleBullet carry the same integers as Normal through Circle in
/// MBulletType.
/// </summary>
public enum MPropType { Normal = 1, Moon = 2, Shot = 3, Penetrate = 4, CircleBullet = 5, SunShield = 6}

public enum MonDir { Up, Left, Down, Right}

public enum MoveState { mapMoving, playerMoving}

public enum ObjectType { Enemy, Reward, Protect, Accelerate}

public delegate void ResultEvent(GameObject go);

public enum SpeacialType { Horizontal, Vertical, All}

public enum TankDirection { Up, Down, Left, Right}

public enum TankState { None, Up, Down, Left, Right}

public enum WallSide { Up, Down, Left, Right}

public enum bombEnemyType { Normal, Bomb, HighSpeed, Shoot, Boss1, PassWall, Boss2, Accelerate}
