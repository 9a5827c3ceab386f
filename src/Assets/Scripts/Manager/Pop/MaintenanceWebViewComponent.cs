/*
 * Web view host for the maintenance notice. On Android only, it turns the back key into
 * web-history navigation, and once that history is used up it tears down the view and quits the
 * application.
 */
using UnityEngine;

public class MaintenanceWebViewComponent : WebViewComponet
{
    private void Update()
    {
        if (webViewObject == null || Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
            if (webViewObject.CanGoBack() == true)
            {
                webViewObject.GoBack();
            }
            else
            {
                DestroyWebViewObject();

                Application.Quit();
            }
        }
    }

    public override void DestroyWebViewObject()
    {
        // Deactivating first hides the host even when there is no web view object to destroy.
        gameObject.SetActive(false);

        if (webViewObject != null)
        {
            Destroy(webViewObject);
        }
    }
}
