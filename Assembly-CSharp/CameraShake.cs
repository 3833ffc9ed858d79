/*
 * Exposes two shake offsets in public fields. InsaneShake makes insaneShakeVar flip its sign on
 * every fixed step until StopInsaneShakeEffect zeroes it. ChaseShake starts a back-and-forth in
 * chaseShakeVar whose amplitude decays, and the effect ends itself once the amplitude drops below
 * 0.1. StopChaseShakeEffect ends it early.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    float _chaseShakeInt;
    bool _insaneShakeActive = false;
    float _speed;
    bool _chaseEffectActive = false;
    bool _shakeLeft;

    public float insaneShakeVar;
    public float chaseShakeVar;

    void FixedUpdate()
    {
        if(_insaneShakeActive)
        {
            insaneShakeVar = -insaneShakeVar;
        }
        else
        {
            if(insaneShakeVar != 0.0f)
                insaneShakeVar = 0.0f;
        }
        
        if(!_chaseEffectActive)
            return;

        // Lerp toward zero only approaches zero, so small values are snapped to 0 to let the
        // effect finish.
        if(_chaseShakeInt < 0.1f)
            _chaseShakeInt = 0.0f;

        if(_chaseShakeInt == 0.0f)
        {
            chaseShakeVar = 0.0f;
            _chaseEffectActive = false;
        }
        else if(_chaseShakeInt > 0.0f)
        {
            // Steps alternate. A left step sets +2×intensity; a right step sets -intensity and
            // then subtracts the decayed intensity. Example with intensity 1 decaying to 0.9:
            // ChaseShake sets -1, then the steps give +2, -1.9, +1.8, so the value swings across
            // zero by about twice the amplitude.
            if(_shakeLeft)
            {
                chaseShakeVar = 2.0f * _chaseShakeInt;
                _shakeLeft = false;
            }
            else
            {
                chaseShakeVar = -_chaseShakeInt;
                
                // Decay happens only on right steps. With _speed 5 and a fixed step of 0.02, each
                // right step removes 10% of the amplitude.
                _chaseShakeInt = Mathf.Lerp(_chaseShakeInt, 0.0f, _speed * Time.deltaTime);
                
                chaseShakeVar -= _chaseShakeInt;

                _shakeLeft = true;
            }
        }
    }

    public void ChaseShake(float intensity, float spd)
    {
        _chaseShakeInt = intensity;
        _speed = spd;
        chaseShakeVar = -_chaseShakeInt;
        _shakeLeft = true;

        _chaseEffectActive = true;
    }

    public void InsaneShake(float intensity)
    {
        DebugManager.Instance.EffectsDebug("Starting insane shake effect");
        _insaneShakeActive = true;
        insaneShakeVar = intensity;
    }

    public void StopChaseShakeEffect()
    {
        chaseShakeVar = 0.0f;
        _chaseEffectActive = false;
    }

    public void StopInsaneShakeEffect()
    {
        insaneShakeVar = 0.0f;
        _insaneShakeActive = false;
    }
}
