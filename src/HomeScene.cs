using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_IOS
using Unity.Advertisement.IosSupport;
#endif



public class HomeScene : BaseScene
{
   
    public GameObject HomeGroup, GameAlertGroup, AlertPanel, TournamentInfoPrefab;
    public GameObject EndlessModeIntroGroup;
    public GameObject EndlessModeIntroAlertGroup;
    private GameObject TournamentInfoGroup;
    public Image Home_PlayBtnImage, Home_PlayBtnShadowImage, TableImage, Home_BgImage, Home_BallImage, Home_BallShadowImage, Title1Image, Title2Image, Title3Image, PlayBtnImage, PlayBtnShadowImage, TouchBlockPanelImage;
    public Image RentelorTournamentBtnShadowImage, RentelorTournamentBtnImage, RentelorTournamentNewImage;
    public Image EndlessModeBtnShadowImage, EndlessModeBtnImage,EndlessModeNewImage;
    public Text EndlessModeBtnText, TournamentBtnText;
    public Rigidbody2D Home_BallRig2d;

    private bool isHomeBallBounceSfxPlayed = false;
    private bool isInit;
    private bool isTournamentInfoClose;
    private bool isHomeBallShadowBaseYSet;
    private float homeBallShadowBaseY;

    protected override void OnViewEnable()
    {
        GameMgr.Instance.curGameMode = GameMgr.GameMode.RivalMode;
        GameMgr.Instance.Settings.ChangeSettingSpriteToMenuSprite();
        GameMgr.Instance.SetCurScene(GameMgr.SceneEnum.HomeScene);
        GameMgr.Instance.Settings.SettingBtnShow(0.1f);

        if (!isInit) {
            isInit = true;
            ResoltionAdjust();
        }

        if (TechMgr.Stats.db.numOfDaysInstalled >= TechMgr.Remote.Config.EndlessModeShowFromDay &&
            TechMgr.Datastore.GameDb.isTutorialPass &&
            TechMgr.Datastore.GameDb.OutterStageOrder >= TechMgr.Remote.Config.EndlessModeShowFromStage) {
            TechMgr.Datastore.GameDb.isEndlessModeShow = true;
        }

        if (TechMgr.Datastore.GameDb.IsRivalModeComplete && !GameMgr.Instance.IsFirstTimeBackHomeFromRivalEnding &&
            !TechMgr.Datastore.GameDb.isEndlessModeShow) {
            RentelorTournamentBtnImage.raycastTarget = true;
            RentelorTournamentBtnShadowImage.rectTransform.localScale = Vector3.one;
            Home_PlayBtnShadowImage.rectTransform.localPosition = new Vector3(-140, -753f, 0);
            LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one * 1.02f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
            LeanTween.delayedCall(6, () => {
                LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.5f);
            });
        } else if (TechMgr.Datastore.GameDb.IsRivalModeComplete && !GameMgr.Instance.IsFirstTimeBackHomeFromRivalEnding &&
             TechMgr.Datastore.GameDb.isEndlessModeShow) {
            RentelorTournamentBtnImage.raycastTarget = true;
            RentelorTournamentBtnShadowImage.rectTransform.localScale = Vector3.one;
            RentelorTournamentBtnShadowImage.rectTransform.localPosition = new Vector3(353.4f, -724.6f, 0);
            EndlessModeBtnImage.raycastTarget = true;
            EndlessModeBtnShadowImage.rectTransform.localScale = Vector3.one;
            EndlessModeBtnShadowImage.rectTransform.localPosition = new Vector3(-358f, -726.8f, 0);
            Home_PlayBtnShadowImage.rectTransform.localPosition = new Vector3(0, -753f, 0);
            LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one * 1.02f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
            LeanTween.scale(EndlessModeBtnShadowImage.gameObject, Vector3.one * 1.02f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
            LeanTween.delayedCall(6, () => {
                LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.5f);
                LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.5f);
            });
        } else if (!TechMgr.Datastore.GameDb.IsRivalModeComplete && TechMgr.Datastore.GameDb.isEndlessModeShow) {
            EndlessModeBtnImage.raycastTarget = true;
            EndlessModeBtnShadowImage.rectTransform.localScale = Vector3.one;
            EndlessModeBtnShadowImage.rectTransform.localPosition = new Vector3(-205f, -726.8f, 0);
            Home_PlayBtnShadowImage.rectTransform.localPosition = new Vector3(134, -753f, 0);
            LeanTween.scale(EndlessModeBtnShadowImage.gameObject, Vector3.one * 1.02f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
            LeanTween.delayedCall(7, ()=> {
                LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.5f);
            });
        }
        if ((TechMgr.Datastore.GameDb.NumOfHomeSceneShow % TechMgr.Remote.Config.OGCrossSellHomeShowInterval == 1) && !TechMgr.Datastore.GameDb.IsRemoveAds &&
            !GameMgr.Instance.IsFirstTimeBackHomeFromRivalEnding && 
            TechMgr.Remote.Config.OGCrossSellEnable) {
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
            TechMgr.CrossSell.ShowFullAd();
        }
        if (GameMgr.Instance.IsFirstTimeBackHomeFromRivalEnding) {
            StartCoroutine("HomeTitleShowAnim_ComeBackFromRivalEnding");
        } else {
            StartCoroutine("HomeTitleShowAnim");
        }

        StartCoroutine("HomeBallAnimation");
        RentelorTournamentNewImage.enabled = !TechMgr.Datastore.GameDb.isTournamentModeEnter;
        EndlessModeNewImage.enabled = !TechMgr.Datastore.GameDb.isEndlessModeEnter;
        TechMgr.Datastore.GameDb.NumOfHomeSceneShow++;
        // set bgm volume to 0
        GameMgr.Instance.Audios.SetBGMVolume(0f);

        // play bgm
        GameMgr.Instance.Audios.PlayBgm(GameMgr.Instance.Audios.HomeSceneBGM, true);

        // bgm volume up
        LeanTween.value(GameMgr.Instance.Audios.gameObject, (float obj) => {
            GameMgr.Instance.Audios.SetBGMVolume(obj);
        }, 0f, 1f, 3.0f);

    }

    protected override void OnViewDisable()
    {
        TouchBlockPanelImage.enabled = false;
        PlayBtnImage.raycastTarget = true;
        Home_BgImage.color = OGGameUtil.HexToColor("FFCB39FF");
        Title1Image.rectTransform.localScale = new Vector3(0f, 0f, 0f);
        Title2Image.rectTransform.localScale = new Vector3(0f, 0f, 0f);
        Title3Image.rectTransform.localScale = new Vector3(0f, 0f, 0f);
        Home_PlayBtnImage.color = Color.white;
        Home_PlayBtnShadowImage.color = Color.white;
        TournamentBtnText.color = OGGameUtil.HexToColor("161616FF");
        EndlessModeBtnText.color = OGGameUtil.HexToColor("161616FF");
        RentelorTournamentBtnImage.color = Color.white;
        RentelorTournamentBtnShadowImage.color = Color.white;
        TableImage.rectTransform.sizeDelta = new Vector2(773, 888);
        TableImage.rectTransform.localPosition = new Vector3(0, -59, 0);
        TableImage.color = Color.white;
        TableImage.enabled = true;
        Home_BallRig2d.simulated = false;
        Home_BallRig2d.gravityScale = 0.0f;
        Home_BallRig2d.velocity = Vector2.zero;
        Home_BallImage.transform.SetParent(Title2Image.transform);
        Home_BallImage.rectTransform.localPosition = new Vector3(135.6f, 23.3f, 0);
        RentelorTournamentNewImage.enabled = false;
        RentelorTournamentNewImage.color = Color.white;
        EndlessModeNewImage.enabled = false;
        EndlessModeNewImage.color = Color.white;
        RentelorTournamentBtnShadowImage.gameObject.transform.localScale = Vector3.zero;
        EndlessModeBtnShadowImage.gameObject.transform.localScale = Vector3.zero;
        EndlessModeBtnShadowImage.color = new Color(1f, 1f, 1f, 1f);
        EndlessModeBtnImage.color = new Color(1f, 1f, 1f, 1f);
        Home_PlayBtnShadowImage.rectTransform.localPosition = new Vector3(0, -753f, 0);
        GameMgr.Instance.Settings.ResetOnLeaveScene();
        StopAllCoroutines();
    }

    public IEnumerator HomeBallAnimation()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(1.3f);
        Home_BallRig2d.simulated = true;
        Home_BallRig2d.gravityScale = 3.3f;
        LeanTween.scale(Home_BallRig2d.gameObject, Vector3.one * 0.8f, 0.3f);
        LeanTween.delayedCall(0.3f, () => {
            Home_BallShadowImage.enabled = true;
        });
        float lowestY = -745f - (888 * (1 - GameMgr.Instance.UIScaleFactor));
        if (!isHomeBallShadowBaseYSet) {
            isHomeBallShadowBaseYSet = true;
            homeBallShadowBaseY = Home_BallShadowImage.rectTransform.localPosition.y;
        }
        Home_BallShadowImage.rectTransform.localPosition = new Vector3(Home_BallShadowImage.rectTransform.localPosition.x, homeBallShadowBaseY - 888 * (1 - GameMgr.Instance.UIScaleFactor), 0);
        while (true)
        {
            {
                if (Home_BallImage.gameObject.transform.localPosition.y < lowestY)
                {
                    Home_BallRig2d.velocity = new Vector2(0, 12f);
                    Home_BallRig2d.gravityScale = 2.2f;

                    if (!isHomeBallBounceSfxPlayed) {
                        GameMgr.Instance.Audios.PlaySfx(GameMgr.Instance.Audios.PingPongPlayer);
                        isHomeBallBounceSfxPlayed = true;
                        LeanTween.delayedCall(0.3f, () => {
                            isHomeBallBounceSfxPlayed = false;
                        });
                    }
                }

                if (Home_BallRig2d.velocity.y < 0)
                {
                    Home_BallRig2d.gravityScale = 3.3f;
                }

                Home_BallShadowImage.rectTransform.sizeDelta = Vector2.Lerp(new Vector2(19.52f, 16f), new Vector2(50.4f, 16f), Mathf.Abs(Home_BallImage.GetComponent<Rigidbody2D>().velocity.y) / 18f);
              
                yield return new WaitForEndOfFrame();
            }
        }
       
    }

    public IEnumerator HomeTitleShowAnim()
    {
        yield return new WaitForEndOfFrame();

        LeanTween.scale(Title1Image.gameObject, Vector3.one * 1.3f * GameMgr.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(Title1Image.gameObject, Vector3.one * GameMgr.Instance.UIScaleFactor, 0.2f);
        });
        Home_BallImage.gameObject.SetActive(true);
        LeanTween.delayedCall(0.2f, () =>
        {
            LeanTween.scale(Title2Image.gameObject, Vector3.one * 1.3f * GameMgr.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title2Image.gameObject, Vector3.one * GameMgr.Instance.UIScaleFactor, 0.2f);
            });
        });
        LeanTween.delayedCall(0.4f, () =>
        {
            LeanTween.scale(Title3Image.gameObject, Vector3.one * 1.3f * GameMgr.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title3Image.gameObject, Vector3.one * GameMgr.Instance.UIScaleFactor, 0.2f);
            });
        });

        yield return null;
    }

    public IEnumerator HomeTitleShowAnim_ComeBackFromRivalEnding() {
        GameMgr.Instance.IsFirstTimeBackHomeFromRivalEnding = false;
        Home_PlayBtnImage.raycastTarget = false;
        yield return new WaitForEndOfFrame();

        LeanTween.scale(Title1Image.gameObject, Vector3.one * 1.3f * GameMgr.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
            LeanTween.scale(Title1Image.gameObject, Vector3.one * GameMgr.Instance.UIScaleFactor, 0.2f);
        });
        Home_BallImage.gameObject.SetActive(true);
        LeanTween.delayedCall(0.2f, () => {
            LeanTween.scale(Title2Image.gameObject, Vector3.one * 1.3f * GameMgr.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
                LeanTween.scale(Title2Image.gameObject, Vector3.one * GameMgr.Instance.UIScaleFactor, 0.2f);
            });
        });
        LeanTween.delayedCall(0.4f, () => {
            LeanTween.scale(Title3Image.gameObject, Vector3.one * 1.3f * GameMgr.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
                LeanTween.scale(Title3Image.gameObject, Vector3.one * GameMgr.Instance.UIScaleFactor, 0.2f);
            });
        });

        if (TechMgr.Datastore.GameDb.IsRivalModeComplete) {
            if (!TechMgr.Datastore.GameDb.isEndlessModeShow) {
                LeanTween.moveLocalX(Home_PlayBtnShadowImage.gameObject, -140, 0.3f).setEase(LeanTweenType.easeOutSine);
                yield return new WaitForSeconds(0.5f);
                LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one * 1.1f, 0.35f).setEase(LeanTweenType.easeOutSine);
                yield return new WaitForSeconds(0.5f);
                LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one, 0.35f).setEase(LeanTweenType.easeOutSine);
                yield return new WaitForSeconds(0.35f);
                LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one * 1.05f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);

                EndlessModeBtnImage.raycastTarget = false;
                RentelorTournamentBtnImage.raycastTarget = true;
                Home_PlayBtnImage.raycastTarget = true;
            } else {
                RentelorTournamentBtnShadowImage.rectTransform.localPosition = new Vector3(353.4f, -724.6f, 0);
                EndlessModeBtnShadowImage.gameObject.transform.localPosition = new Vector3(-358f, -726.8f, 0);
                EndlessModeBtnShadowImage.gameObject.transform.localScale = Vector3.one;
                yield return new WaitForSeconds(0.5f);
                LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one * 1.1f, 0.35f).setEase(LeanTweenType.easeOutSine);
                yield return new WaitForSeconds(0.5f);
                LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one, 0.35f).setEase(LeanTweenType.easeOutSine);
                yield return new WaitForSeconds(0.35f);
                LeanTween.scale(RentelorTournamentBtnShadowImage.gameObject, Vector3.one * 1.05f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);

                EndlessModeBtnImage.raycastTarget = true;
                RentelorTournamentBtnImage.raycastTarget = true;
                Home_PlayBtnImage.raycastTarget = true;
            }
        }

        
        yield return null;
    }

    public IEnumerator HomeTitleHideAnim()
    {
        LeanTween.scale(Title1Image.gameObject, Vector2.one * 1.45f * GameMgr.Instance.UIScaleFactor, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(Title1Image.gameObject, Vector2.zero, 0.5f);
        });
        LeanTween.delayedCall(0.15f, () =>
        {
            LeanTween.scale(Title2Image.gameObject, Vector2.one * 1.45f * GameMgr.Instance.UIScaleFactor, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title2Image.gameObject, Vector2.zero, 0.5f);
            });
        });
        LeanTween.delayedCall(0.3f, () =>
        {
            LeanTween.scale(Title3Image.gameObject, Vector2.one * 1.45f * GameMgr.Instance.UIScaleFactor, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title3Image.gameObject, Vector2.zero, 0.5f);
            });
        });

        yield return null;
    }

    public IEnumerator NewImageAnim() {
        while (true) {
            LeanTween.rotateZ(RentelorTournamentNewImage.gameObject, 10f, 0.3f).setEase(LeanTweenType.easeInSine).setLoopPingPong(1);
            yield return new WaitForSeconds(0.6f);
        }
    }

    public void OnLetsFightBtnClick_CheckSurvey()
    {
        PlayBtnImage.rectTransform.localPosition = new Vector3(0, 32, 0);
        TouchBlockPanelImage.enabled = true;
        if (TechMgr.Datastore.GameDb.HomeScene_FirstTimeAlertShow)
        {
            OnLetsFightBtnUp();
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
        }
        else {
            ShowCustomAlert();
        }
    }

    public void ShowCustomAlert() {
        GameAlertGroup.SetActive(true);
        GameMgr.Instance.SetCurScene(GameMgr.SceneEnum.HomeScene_AlertShow);
        LeanTween.scale(AlertPanel, Vector3.one * GameMgr.Instance.UIScaleFactor, 0.2f).setEase(LeanTweenType.easeOutBack);
        TouchBlockPanelImage.enabled = false;
    }

    public void OnTournamentInfoClose() {
        GameMgr.Instance.curGameMode = GameMgr.GameMode.OGTournamentMode;

        Home_PlayBtnImage.raycastTarget = false;
        RentelorTournamentBtnImage.raycastTarget = false;
        if (TournamentInfoGroup != null) {
            UnityEngine.Object.Destroy(TournamentInfoGroup);
            TournamentInfoGroup = null;
        }
        
        if (!Home_BallRig2d.simulated)
        {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }
        Home_BallRig2d.velocity = new Vector2(0f, 0f);
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(600f, 600f));
        StartCoroutine("HomeTitleHideAnim");
        LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) =>
        {
            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0f, 0f), 0.1f);
        LeanTween.delayedCall(1f, () =>
        {
            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentNewImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeNewImage.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.3f);
            LeanTween.moveLocalY(TableImage.gameObject, 105f, 0.1f);
            LeanTween.value(TableImage.gameObject, (Vector2 obj) =>
            {
                TableImage.rectTransform.sizeDelta = obj;
            }, TableImage.rectTransform.sizeDelta, new Vector2(483f, 554f), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() =>
            {
                LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(() =>
                {
                    TableImage.enabled = false;
                    UnityEngine.Object.FindObjectOfType<HomeScene>().SetViewActive(false);
                });
                LeanTween.alpha(TableImage.rectTransform, 0f, 0.5f);
            });
            UnityEngine.Object.FindObjectOfType<RivalModeScene>().SetViewActive(true);
            if (!TechMgr.Datastore.GameDb.IsRemoveAds) {
                GameMgr.Instance.BannerController.PutBannerBack();
            }
        });
    }

    public void OnLetsFightBtnUp()
    {
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");
        GameMgr.Instance.curGameMode = GameMgr.GameMode.RivalMode;
        Home_PlayBtnImage.raycastTarget = false;
        RentelorTournamentBtnImage.raycastTarget = false;
        if (!Home_BallRig2d.simulated)
        {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }
        Home_BallRig2d.velocity = new Vector2(0f, 0f);
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(600f, 600f));
        StartCoroutine("HomeTitleHideAnim");
        LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) =>
        {
            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0f, 0f), 0.1f);

        LeanTween.value(GameMgr.Instance.Audios.gameObject, (float obj) =>
        {
            GameMgr.Instance.Audios.SetBGMVolume(obj);
        }, 1f, 0.15f, 4.5f).setOnComplete(()=> {
        });


        LeanTween.delayedCall(1f, () =>
        {
            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentNewImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeNewImage.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.3f);
            LeanTween.moveLocalY(TableImage.gameObject, 105f, 0.1f);
            LeanTween.value(TableImage.gameObject, (Vector2 obj) =>
            {
                TableImage.rectTransform.sizeDelta = obj;
            }, TableImage.rectTransform.sizeDelta, new Vector2(483f, 554f), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() =>
            {
                LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(() =>
                {
                    TableImage.enabled = false;
                    UnityEngine.Object.FindObjectOfType<HomeScene>().SetViewActive(false);
                });
                LeanTween.alpha(TableImage.rectTransform, 0f, 0.5f);
            });
            UnityEngine.Object.FindObjectOfType<RivalModeScene>().SetViewActive(true);
        });
    }

    public void OnLetsFightBtnDown()
    {
        PlayBtnImage.rectTransform.localPosition = new Vector3(0, 18f, 0f);
    }

    public void OnTournamentModeBtnUp() {
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");
        LeanTween.value(GameMgr.Instance.Audios.gameObject, (float obj) =>
        {
            GameMgr.Instance.Audios.SetBGMVolume(obj);
        }, 1f, 0.15f, 4.5f);
        if (!TechMgr.Datastore.GameDb.isTournamentModeEnter) {
            if (TournamentInfoGroup == null) {
                TournamentInfoGroup = Instantiate(TournamentInfoPrefab, m_canvas.transform);
                TournamentInfoGroup.transform.SetAsLastSibling();
                TournamentInfoGroup.GetComponent<TournamentInfo>().Show();
            }
        } else {
            GameMgr.Instance.curGameMode = GameMgr.GameMode.OGTournamentMode;

            Home_PlayBtnImage.raycastTarget = false;
            RentelorTournamentBtnImage.raycastTarget = false;
            if (!Home_BallRig2d.simulated) {
                Home_BallRig2d.simulated = true;
                Home_BallRig2d.gravityScale = 3.3f;
            }
            Home_BallRig2d.velocity = new Vector2(0f, 0f);
            Home_BallImage.transform.SetParent(HomeGroup.transform);
            Home_BallRig2d.AddForce(new Vector2(600f, 600f));
            StartCoroutine("HomeTitleHideAnim");
            LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) => {
                Home_BallShadowImage.rectTransform.sizeDelta = obj;
            }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0f, 0f), 0.1f);
            LeanTween.delayedCall(1f, () => {
                LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
                LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);
                LeanTween.alpha(RentelorTournamentBtnImage.rectTransform, 0f, 0.3f);
                LeanTween.alpha(RentelorTournamentBtnShadowImage.rectTransform, 0f, 0.3f);
                LeanTween.alpha(RentelorTournamentNewImage.rectTransform, 0f, 0.3f);
                LeanTween.alpha(EndlessModeBtnImage.rectTransform, 0f, 0.3f);
                LeanTween.alpha(EndlessModeBtnShadowImage.rectTransform, 0f, 0.3f);
                LeanTween.alpha(EndlessModeNewImage.rectTransform, 0f, 0.3f);
                LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.3f);
                LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.3f);
                LeanTween.moveLocalY(TableImage.gameObject, 105f, 0.1f);
                LeanTween.value(TableImage.gameObject, (Vector2 obj) =>
                {
                    TableImage.rectTransform.sizeDelta = obj;
                }, TableImage.rectTransform.sizeDelta, new Vector2(483f, 554f), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() =>
                {
                    LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(() =>
                    {
                        TableImage.enabled = false;
                        UnityEngine.Object.FindObjectOfType<HomeScene>().SetViewActive(false);
                    });
                    LeanTween.alpha(TableImage.rectTransform, 0f, 0.5f);
                });
                UnityEngine.Object.FindObjectOfType<RivalModeScene>().SetViewActive(true);
            });
        }
    }

    public void OnCustomAlertClick() {
        TouchBlockPanelImage.enabled = true;
        GameAlertGroup.SetActive(false);
        TechMgr.Datastore.GameDb.HomeScene_FirstTimeAlertShow = true;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        OnLetsFightBtnClick_CheckSurvey();
    }

    public void OnEndlessModeBtnDown() {
        if (!TechMgr.Datastore.GameDb.isEndlessModeEnter && TechMgr.Remote.Config.EnableImpossibleTestIntro) {
            EndlessModeIntroGroup.SetActive(true);
            LeanTween.scale(EndlessModeIntroAlertGroup, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
        }
        else {
            TechMgr.Datastore.GameDb.isEndlessModeEnter = true;
            GameMgr.Instance.EndlessModeListGroup.SetActive(true);
            GameMgr.Instance.Settings.SettingBtnHide(0f);
            GameMgr.Instance.EndlessModeListGroup.GetComponent<EndlessController>().ShowEndlessModeList();
        }
    }

    public void OnEndlessModeListCloseBtnDown() {
        GameMgr.Instance.EndlessModeListGroup.GetComponent<EndlessController>().BackBtnDown();
    }

    public void OnEyesightModeBtnDown() {
        TouchBlockPanelImage.enabled = true;
        GameMgr.Instance.EndlessModeListGroup.SetActive(false);
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");
        GameMgr.Instance.curGameMode = GameMgr.GameMode.EyesightMode;
        Home_PlayBtnImage.raycastTarget = false;
        RentelorTournamentBtnImage.raycastTarget = false;
        if (!Home_BallRig2d.simulated) {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }
        Home_BallRig2d.velocity = new Vector2(0f, 0f);
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(600f, 600f));
        StartCoroutine("HomeTitleHideAnim");
        LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) => {
            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0f, 0f), 0.1f);

        LeanTween.value(GameMgr.Instance.Audios.gameObject, (float obj) => {
            GameMgr.Instance.Audios.SetBGMVolume(obj);
            Debug.Log("Volume down");
        }, 1f, 0.15f, 4.5f);


        LeanTween.delayedCall(1f, () => {
            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentNewImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeNewImage.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.3f);
            LeanTween.moveLocalY(TableImage.gameObject, 105f, 0.1f);
            LeanTween.value(TableImage.gameObject, (Vector2 obj) => {
                TableImage.rectTransform.sizeDelta = obj;
            }, TableImage.rectTransform.sizeDelta, new Vector2(483f, 554f), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() => {
                LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(() => {
                    TableImage.enabled = false;
                    UnityEngine.Object.FindObjectOfType<HomeScene>().SetViewActive(false);
                });
                LeanTween.alpha(TableImage.rectTransform, 0f, 0.5f);
            });
            UnityEngine.Object.FindObjectOfType<EyesightModeScene>().SetViewActive(true);
        });
    }

    public void OnConcentrationModeBtnDown() {
        TouchBlockPanelImage.enabled = true;
        GameMgr.Instance.EndlessModeListGroup.SetActive(false);
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");
        GameMgr.Instance.curGameMode = GameMgr.GameMode.ConcentrateMode;
        Home_PlayBtnImage.raycastTarget = false;
        RentelorTournamentBtnImage.raycastTarget = false;
        if (!Home_BallRig2d.simulated) {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }
        Home_BallRig2d.velocity = new Vector2(0f, 0f);
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(600f, 600f));
        StartCoroutine("HomeTitleHideAnim");
        LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) => {
            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0f, 0f), 0.1f);

        LeanTween.value(GameMgr.Instance.Audios.gameObject, (float obj) => {
            GameMgr.Instance.Audios.SetBGMVolume(obj);
        }, 1f, 0.15f, 4.5f);
        
        LeanTween.delayedCall(1f, () => {
            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentNewImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeNewImage.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.3f);
            LeanTween.moveLocalY(TableImage.gameObject, 105f, 0.1f);
            LeanTween.value(TableImage.gameObject, (Vector2 obj) => {
                TableImage.rectTransform.sizeDelta = obj;
            }, TableImage.rectTransform.sizeDelta, new Vector2(483f, 554f), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() => {
                LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(() => {
                    TableImage.enabled = false;
                    UnityEngine.Object.FindObjectOfType<HomeScene>().SetViewActive(false);
                });
                LeanTween.alpha(TableImage.rectTransform, 0f, 0.5f);
            });
            UnityEngine.Object.FindObjectOfType<ConcentrateModeScene>().SetViewActive(true);
        });
    }

    public void OnInvertModeBtnDown() {
        TouchBlockPanelImage.enabled = true;
        GameMgr.Instance.EndlessModeListGroup.SetActive(false);
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");
        GameMgr.Instance.curGameMode = GameMgr.GameMode.InvertMode;
        Home_PlayBtnImage.raycastTarget = false;
        RentelorTournamentBtnImage.raycastTarget = false;
        if (!Home_BallRig2d.simulated) {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }
        Home_BallRig2d.velocity = new Vector2(0f, 0f);
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(600f, 600f));
        StartCoroutine("HomeTitleHideAnim");
        LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) => {
            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0f, 0f), 0.1f);

        LeanTween.value(GameMgr.Instance.Audios.gameObject, (float obj) => {
            GameMgr.Instance.Audios.SetBGMVolume(obj);
        }, 1f, 0.15f, 4.5f);

        LeanTween.delayedCall(1f, () => {
            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(RentelorTournamentNewImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeBtnShadowImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EndlessModeNewImage.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(TournamentBtnText.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(EndlessModeBtnText.rectTransform, 0f, 0.3f);
            LeanTween.moveLocalY(TableImage.gameObject, 105f, 0.1f);
            LeanTween.value(TableImage.gameObject, (Vector2 obj) => {
                TableImage.rectTransform.sizeDelta = obj;
            }, TableImage.rectTransform.sizeDelta, new Vector2(483f, 554f), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() => {
                LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(() => {
                    TableImage.enabled = false;
                    UnityEngine.Object.FindObjectOfType<HomeScene>().SetViewActive(false);
                });
                LeanTween.alpha(TableImage.rectTransform, 0f, 0.5f);
            });
            UnityEngine.Object.FindObjectOfType<InvertModeScene>().SetViewActive(true);
        });
    }

    public void OnEndlessIntroOkBtnDown() {
        EndlessModeIntroGroup.SetActive(false);
        GameMgr.Instance.EndlessModeListGroup.gameObject.SetActive(true);
        GameMgr.Instance.EndlessModeListGroup.GetComponent<EndlessController>().ShowEndlessModeList();
        GameMgr.Instance.Settings.SettingBtnHide(0f);
        TechMgr.Datastore.GameDb.isEndlessModeEnter = true;
    }

    public void ResoltionAdjust() {
        TableImage.rectTransform.localScale = Vector3.one * GameMgr.Instance.UIScaleFactor;
    }
}
