/*
 * Enemy subtype with no members of its own; all behaviour comes from Enemy.
 */
using UnityEngine;

public class Enemy5 : Enemy
{

}
