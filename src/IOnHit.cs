/*
 * An action-effect option that supplies a list of on-hit effects.
 */
using System.Collections.Generic;

public interface IOnHit : IActionEffectOption {
    List<ActionEffect> GetOnHitEffect();
}
