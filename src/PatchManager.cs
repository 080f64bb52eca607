/*
 * Base component that runs the patch flow and reports its results through two events for
 * subclasses. The events are raised without a null check, so a subclass must subscribe before a
 * step finishes. DoPatch runs AssetBundleSetting.Initialize. With patchAll set and bundles out of
 * date, it asks for confirmation and runs DoDownloadAll, which drives the progress bar while every
 * bundle downloads. Each failure opens a retry dialog: OK restarts the same step, and Cancel
 * raises the matching event with false.
 */
using UnityEngine;
using System.Collections;

/*

 ■アセットバンドルパッチモジュール
 
 このモジュールのダウンロード完了を監視するイベント処理を書いてください。
　注意：HTTPによるローカル通信を可能にするため、Androidの「パーミッション」には、
　　　　「インターネット通信」と「ネットワーク状態の表示」を許可しておきましょう
*/

//アセットバンドルを更新をクライアントに促す
public class PatchManager : MonoBehaviour
{
	//シミュレートモード動作する？（Unityエディタ中のみ）。
    public bool simulation = true;

	//パッチを当てる（通信量が増える）
	public bool patchAll = true;

	//パッチ通知
	protected event System.Action<bool> OnEndPatch;

    //ダウンロード終了通知
    protected event System.Action<bool> OnEndPrepareDownloads;

	/// <summary>
	/// With simulation on, reports success at once without contacting the server; off, DoPatch
	/// does the server work.
	/// </summary>
	protected void BeginPatch (string url)
	{
		//ダイレクトに通信終了通知
		if (simulation)
			OnEndPatch(true); 
		else
			DoPatch (url);
	}      

    //任意のバンドルファイルを一括ダウンロード
    public void BeginPrepareDownloads (string[] assetBundleNames)
    {
        // Each retry starts a new coroutine with the same list. Bundles already written this
        // session are skipped by DownloadToDisk.
        StartCoroutine (
            AssetBundleDownloader.DownloadBundles (assetBundleNames, result =>
            {
                if (result == false)
                {
                    // On failure the event waits for the user's answer: OK retries the same list,
                    // and Cancel reports false.
                    GoKit.GoMessageBoxNGUI.Instance.Open (GoKit.GoMessageBoxNGUI.ButtonType.OKCancel, "Retry Again?", (GoKit.GoMessageBoxNGUI.ClickResult clickresult) =>
                    {
                        //リトライ
                        if (clickresult == GoKit.GoMessageBoxNGUI.ClickResult.OK)
                        {
                            BeginPrepareDownloads(assetBundleNames);
                        }
                        else
                        {
                            //キャンセル
                            OnEndPrepareDownloads (false);
                        }
                    });
                }
                else
                {
                    OnEndPrepareDownloads (true);
                }
            }));
    }

    void DoPatch (string url)
	{
		// Initialize keeps whatever it already loaded, so a retry redoes only the steps that
		// failed.
		StartCoroutine (AssetBundleSetting.Initialize (url, (bool result) => {

			if (result == false)
			{
                GoKit.GoMessageBoxNGUI.Instance.Open (GoKit.GoMessageBoxNGUI.ButtonType.OKCancel, "Retry Again?", (GoKit.GoMessageBoxNGUI.ClickResult clickresult) =>
                {
                    //リトライ
                    if (clickresult == GoKit.GoMessageBoxNGUI.ClickResult.OK)
                    {
                        DoPatch(url);
                    }
                    else
                    {
                        //キャンセル
                        OnEndPatch (false);
                    }
                });
			}
            else if( patchAll == true && AssetBundleDownloader.DownloadCount > 0 )
            {
                // Asked only when patchAll is set and DownloadCount finds at least one bundle
                // whose CRC differs from the server's. Otherwise the patch ends at once with true.
                GoKit.GoMessageBoxNGUI.Instance.Open( GoKit.GoMessageBoxNGUI.ButtonType.OKCancel, "Please Check Wi-Fi", ( GoKit.GoMessageBoxNGUI.ClickResult btn ) =>
                   {
                       if( btn ==  GoKit.GoMessageBoxNGUI.ClickResult.OK )
                       {
                           StartCoroutine( DoDownloadAll() );
                       }else{
                           OnEndPatch( false );
                       }
                   } );
            }
            else
			{
				//パッチ終了通知
				OnEndPatch(true); 
            }
		}));
	}

    IEnumerator DoDownloadAll ()
    {
        // DoProgressStep is passed as the per-bundle callback, so each bundle that starts advances
        // the bar one step.
        var Progress = GoKit.GoProgressBarNGUI.Instance.Show( (uint)AssetBundleDownloader.DownloadCount);
        bool result = false;
        yield return AssetBundleDownloader.DownloadBundleAll( Progress.DoProgressStep ,r => result = r);
        if(result == true){
            // The bar is filled and hidden before OnEndPatch(true) fires.
            yield return Progress.Hide();
            OnEndPatch(true); 
        }else{
            GoKit.GoMessageBoxNGUI.Instance.Open (GoKit.GoMessageBoxNGUI.ButtonType.OKCancel, "Retry Again?", (GoKit.GoMessageBoxNGUI.ClickResult clickresult) =>
                {
                    //リトライ
                    if (clickresult == GoKit.GoMessageBoxNGUI.ClickResult.OK)
                    {
                        StartCoroutine( DoDownloadAll() );
                    }
                    else
                    {
                        //キャンセル
                        OnEndPatch (false);
                    }
                });
            // Open only registers its callback, so the bar is hidden right away while the answer
            // is pending. A retry shows it again.
            yield return Progress.Hide();
        }
        yield break;
    }
        

}
