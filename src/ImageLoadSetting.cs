/*
 * Editor-mode tool that gives every Bone2D.Armature under the scene's Native2DLayerScaler a fresh
 * DynamicAsset pointing at its texture in a per-scene Resources folder. StartSearch fills
 * armatures and StartSet then configures them, so StartSearch must run first; StartSearch clears
 * searchArmature, and StartSet clears startSet once it has armatures to process.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 创建DynamicAsset，并附加到目标物体上（不删除也不隐藏原物体）
/// </summary>
[ExecuteInEditMode]
public class ImageLoadSetting :MonoBehaviour
{
    public bool autoLoad;
    public bool searchArmature;
    public bool startSet;//用来启动load设置
    public Bone2D.Armature[] armatures;

    void Start()
    {
        // With ExecuteInEditMode this rename also happens when the scene loads in the editor.
        name = "[ImageLoadSetting]";
    }

    public void StartSearch()
    {
        searchArmature = false;
        // FindObjectOfType returns the first active instance; only armatures under it are
        // collected.
        Native2DLayerScaler map = FindObjectOfType<Native2DLayerScaler>();
        armatures = null;
        armatures = map.transform.GetComponentsInChildren<Bone2D.Armature>();
    }

    public void StartSet()
    {
        if (armatures == null)
            return;
        if (armatures.Length == 0)
            return;
        startSet = false;
        string sceneName = SceneManager.GetActiveScene().name;
        foreach(Bone2D.Armature arm in armatures)
        {
            // Only materials[0] is mapped to a URL, so armatures with more than one material are
            // logged and skipped.
            if(arm.textureFrames.materials.Length>1)
            {
                Debug.Log("动画: "+arm.name+" 的material大于2，跳过，请重新导出动画！");
                continue;
            }
            // Any existing DynamicAsset is removed first, so repeated runs leave exactly one per
            // armature.
            DynamicAsset load = arm.gameObject.GetComponent<DynamicAsset>();
            if (load)
                DestroyImmediate(load);
            load = null;
            load = arm.gameObject.AddComponent<DynamicAsset>();
            load.replaceMatTexture = true;
            load.material = arm.textureFrames.materials[0];
            string textureName = arm.textureFrames.materials[0].mainTexture.name;
            // Example: texture body in scene Forest gives Resources/Forest/body.png; a name
            // already containing .png is kept as is.
            if (!textureName.Contains(".png"))
                textureName += ".png";
            //每个场景的动画都放在一个文件夹，按场景加载
            load.url = "Resources/" + sceneName + "/" + textureName;
            load.autoLoad = autoLoad;
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
