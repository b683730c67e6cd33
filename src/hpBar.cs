/*
 * Draws a character's health as a bar that shrinks from the right, reading
 * BattleCharacter.GetHealthT each frame once a character is assigned. The colour material changes
 * only when health crosses 0.25 or 0.5, found by comparing with the previous frame's value. The
 * whole bar is dimmed once when the character dies. The enemy and ranger bars extend Start, Update
 * and SetAssociatedCharacter.
 */
using UnityEngine;
using st;

public class hpBar : MonoBehaviour
{
    private GameObject    _characterGameobject;
    private BattleCharacter _characterScript;

    /// <summary>
    /// Starting values of 100 and 1.0 match no crossing, so the first UpdateColor keeps the
    /// prefab's material.
    /// </summary>
    private float       _lastHealth             = 100.0f;
    private float       _currentHealth          = 1.0f;
    private bool        _wasDeadLastTurn        = false;

    private GameObject    _healthBar      = null;
    private Renderer    _hpRenderer     = null;

    private Vector3     _maxHealthPosition;
    private Vector3     _maxHealthSize;


    protected virtual void Start()
    {
        _healthBar      = transform.Find("healthBar").gameObject;
        _hpRenderer     = _healthBar.GetComponent<Renderer>(); 
        
        _maxHealthPosition  = _healthBar.transform.localPosition;
        _maxHealthSize      = _healthBar.transform.localScale;

        UpdateColor();
        UpdatePositionAndScale();
    }

    public float GetHealthT()
    {
        return _currentHealth;
    }

    public GameObject   GetAssociatedCharacter()
    {
        return _characterGameobject;
    }

    public virtual void  SetAssociatedCharacter(GameObject character)
    {
        _characterGameobject = character;

        BattleCharacter characterScript = character.GetComponent<BattleCharacter>();
        _characterScript = characterScript;
    }


    protected virtual void Update()
    {
        if(_characterScript == null)
        {
            return;
        }

        _currentHealth = _characterScript.GetHealthT();
        UpdateColor();
        UpdatePositionAndScale();
    }

    private void UpdateColor()
    {
        if(_hpRenderer == null)
        {
            return;
        }



        // Downward checks come first and take the lower band, so 0.6 to 0.2 gives bad; upward
        // checks mirror them, so 0.2 to 0.6 gives good and 0.2 to 0.4 gives okay.
        if(_currentHealth < 0.25f && _lastHealth >= 0.25f)
        {
            _hpRenderer.material = Utils.LoadMaterial("Materials/NewUI/HpBars/health_bad");
        }
        else if(_currentHealth < 0.5f && _lastHealth >= 0.5f)
        {
            _hpRenderer.material = Utils.LoadMaterial("Materials/NewUI/HpBars/health_okay");
        }


        if(_currentHealth > 0.5f && _lastHealth <= 0.5f)
        {
            _hpRenderer.material = Utils.LoadMaterial("Materials/NewUI/HpBars/health_good");
        }
        else if(_currentHealth > 0.25f && _lastHealth <= 0.25f)
        {
            _hpRenderer.material = Utils.LoadMaterial("Materials/NewUI/HpBars/health_okay");
        }

        _lastHealth = _currentHealth;

        // Dereferences _characterScript, so SetAssociatedCharacter must run before Start reaches
        // this. The dim happens once and is not reversed here.
        if(_characterScript.IsDead() && !_wasDeadLastTurn)
        {            
            gameObject.SetAlpha(0.2f, true);
            _wasDeadLastTurn = true;
        }

    }

    private void UpdatePositionAndScale()
    {
        if(_healthBar == null)
        {
            return;
        }


        // Same left-anchored sizing as the end screen: at 0.5 health, the bar is half width and
        // its centre moves left by a quarter of the full width.
        float dx = _maxHealthSize.x * _currentHealth;
        float posX = _maxHealthPosition.x - 0.5f * _maxHealthSize.x + 0.5f * dx;            

        Vector3 healthBarSize = _maxHealthSize;
        healthBarSize.x = dx;

        Vector3 healthBarPos = _maxHealthPosition;
        healthBarPos.x = posX;
            
        _healthBar.transform.localScale = healthBarSize;
        _healthBar.transform.localPosition = healthBarPos;
    }
}
