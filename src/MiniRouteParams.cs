/*
 * Carries per-run flags shared by every mini-route in one chain.
 */
#define LOG_OFF
using UnityEngine;

public class MiniRouteParams
{
    bool _promo_shown = false;
    public bool freshStart;

    /// <summary>
    /// Returns true only on the first call for this instance.
    /// </summary>
    public bool tryShowPromo()
    {
        if(_promo_shown)
        {
            return false;
        }
        _promo_shown = true;
        return true;
    }
}
