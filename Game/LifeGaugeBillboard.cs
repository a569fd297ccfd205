/*
 * Keeps a life gauge facing the assigned camera by copying the camera's forward direction each
 * frame, so the gauge stays parallel to the view. Nothing turns until watchCamera is set.
 */
using UnityEngine;

public class LifeGaugeBillboard : MonoBehaviour
{
    public GaugeController gaugeController;    //!< ゲージを操作するコントローラ
    private Transform _watchCamera;             //!< ビルボード効果を受け取る対象のカメラの変形情報
    
    //!< アクセサ
    public Transform watchCamera
    {
        set
        {
            _watchCamera = value;
        }
    }
    
    private void Start()
    {
    }

    private void Update()
    {
        if (_watchCamera)
        {
            transform.rotation = Quaternion.LookRotation(_watchCamera.transform.forward, Vector3.up);
        }
    }
}
