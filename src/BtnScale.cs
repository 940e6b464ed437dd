/*
 * Gives a UI object press-and-bounce scale feedback with DOTween. Pointer down records a press in
 * _touchDown and shrinks the target by 0.1 on each axis. Pointer up consumes that press and
 * forwards to OnPointerClick, which plays a grow, shrink, settle sequence back to the resting
 * scale captured in Awake. Each handler does nothing while the Button is not interactable. The
 * target is _scaleObj when it is set, otherwise the Button's own transform.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary> 버튼 스케일링 </summary>
public class BtnScale : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    private Button _btn;
    private Transform _tsBtn;
    private Vector3 _vecScale;
    public bool _aniScale = true;

    public Transform _scaleObj;
    private bool _touchDown;

    [Header("=버튼 사운드 타입=")]
    [SerializeField] private ButtonSoundType _soundType = ButtonSoundType.Common;

    private void Awake()
    {
        _btn = GetComponent<Button>();

        // Without a Button component, _btn stays null, so no target or resting scale is captured
        // and the null checks skip every animation.
        if (null != _btn)
        {
            if (_scaleObj != null)
            {
                _tsBtn = _scaleObj;
            }
            else
            {
                _tsBtn = _btn.transform;
            }
            _vecScale = _tsBtn.localScale;
        }
    }

    public void OnPointerUp(PointerEventData p)
    {
        if (null != _btn && !_btn.interactable)
        {
            return;
        }

        if (!_touchDown)
        {
            return;
        }

        _touchDown = false;
        OnPointerClick(p);
    }

    public void OnPointerClick(PointerEventData p)
    {
        if (null != _btn && !_btn.interactable)
        {
            return;
        }

        if (_aniScale && null != _btn)
            BoundingScale();
    }

    public void OnPointerDown(PointerEventData p)
    {
        if (null != _btn && !_btn.interactable)
        {
            return;
        }

        _touchDown = true;

        if (_aniScale && null != _btn)
        {
            _tsBtn.DOScale(new Vector3(_vecScale.x - 0.1f, _vecScale.y - 0.1f, _vecScale.z - 0.1f), 0.15f).SetUpdate(true);
        }
    }

    /// <summary> Scale 에니메이션 효과 </summary>
    private void BoundingScale()
    {
        // Kills running tweens on the target, including the press shrink, so a repeated call
        // restarts the sequence instead of stacking scales. Example: a resting scale of 1 goes to
        // 1.15, then 0.9, then 1.0, each step taking 0.1 s.
        _tsBtn.DOKill();

        Sequence squence = DOTween.Sequence();
        // SetUpdate(true) runs the tweens on unscaled time, so they still play while
        // Time.timeScale is 0.
        squence.SetUpdate(true);
        squence.Append(_tsBtn.DOScale(new Vector3(_vecScale.x + 0.15f, _vecScale.y + 0.15f, _vecScale.z + 0.15f), 0.1f));
        squence.Append(_tsBtn.DOScale(new Vector3(_vecScale.x - 0.1f, _vecScale.y - 0.1f, _vecScale.z - 0.1f), 0.1f));
        squence.Append(_tsBtn.DOScale(new Vector3(_vecScale.x, _vecScale.y, _vecScale.z), 0.1f));
    }

    private enum ButtonSoundType
    {
        Common,         // 일반
        UseCurrency,    // 사용할 수 있는 재화 구매
        SelectDifficulty,   // 난이도 선택
        EnterBattle,        // 전투 입장시
        ContinueBattle,     // 전투 계속하기
        GiveupBattle,       // 포기
        None,           // 소리 없음
    }

    // 버튼별 소리 매핑
    private static Dictionary<ButtonSoundType, string> _buttonSounds = new Dictionary<ButtonSoundType, string>();
}
