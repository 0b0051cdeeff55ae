/*
 * Uses BossView unchanged; the boss control finds its view by this type.
 */
using UnityEngine;

public class BoomerKingBossView : BossView
{
}
