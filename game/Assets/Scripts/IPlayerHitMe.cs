/*
 * Declares two handlers for implementers, each taking a float dps value.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public interface IPlayerHitMe
    {
        void PlayerHitMe(float dps);
        void PlayerHitMeWithoutSound(float dps);
    }
}
