/*
 * Runs the editor-side tools of the Editor scene and checks what they leave on its objects.
 * ImageLoadSetting is driven by two calls in order, search then set. The two SlimeTransfer
 * components are both started in one step, one copying a rig and one meeting a count mismatch. The
 * food test needs only the load.
 */
using Bone2D;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
    [Fact]
    public void ImageLoadSettingGivesEachSingleMaterialArmatureItsSceneTexture()
    {
        Load("Editor");
        // StartSearch gathers the armatures and StartSet then adds the assets, so the two calls
        // must come in this order.
        Run("call [ImageLoadSetting] ImageLoadSetting StartSearch", "call [ImageLoadSetting] ImageLoadSetting StartSet", "wait 0.1");
        Assert.Equal(3, Get<ImageLoadSetting>("[ImageLoadSetting]").armatures.Length);
        DynamicAsset[] first = Host.Find("armature0").GetComponents<DynamicAsset>();
        Assert.Single(first);
        Assert.Equal("Resources/Editor/atlas0.png", first[0].url);
        Assert.True(first[0].autoLoad && first[0].replaceMatTexture);
        Assert.Equal("Resources/Editor/atlas1.png", Get<DynamicAsset>("armature1").url);
        // armature2 gets no DynamicAsset; instead a log line beginning with its name is written.
        Assert.Null(Get<DynamicAsset>("armature2"));
        Assert.Contains(Engine.log, l => l.StartsWith("动画: armature2 "));
        Assert.True(Logged("load texture: Resources/Editor/atlas1.png"));
    }

    [Fact]
    public void SlimeTransferCopiesTheRigAndStopsOnACountMismatch()
    {
        Load("Editor");
        // Both transfers start in the same frame: SlimeTransfer copies sourceRig onto targetRig,
        // and SlimeTransferOdd meets rigs whose root counts differ.
        Run("set SlimeTransfer SlimeTransfer start true", "set SlimeTransferOdd SlimeTransfer start true", "wait 0.1");
        Transform bone = Host.Find("targetRig/root/b2").transform;
        Assert.Equal("sourceRig_bone2", bone.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(2, bone.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(4f, bone.GetComponent<Rigidbody2D>().mass);
        Assert.Equal(0.4f, bone.GetComponent<CircleCollider2D>().radius, 3);
        Assert.Equal(2.5f, bone.GetComponent<SpringJoint2D>().distance);
        // The joints are copied with their values but left disabled.
        Assert.False(bone.GetComponent<SpringJoint2D>().enabled);
        Assert.False(bone.GetComponent<DistanceJoint2D>().enabled);
        Assert.Equal("sourceRig_slime_1", Get<SpriteRenderer>("targetRig/slots/slime/slime_1").sprite.name);
        // The transfer clears start once it has run, so it does not repeat.
        Assert.False(Get<SlimeTransfer>("SlimeTransfer").start);
        Assert.True(Logged("root节点数目不一致！"));
        // After the mismatch nothing is copied onto oddRig.
        Assert.Null(Host.Find("oddRig/root/b0").GetComponent<Rigidbody2D>());
    }

    [Fact]
    public void EachFoodShowsTheDisplayOfItsSiblingIndexWhereItHasOne()
    {
        Load("Editor");
        Assert.Equal(1, Get<Slot>("food1/foodArmature/slots/color").displayIndex);
        Assert.Equal(1, Get<Slot>("food1/foodArmature/slots/topping").displayIndex);
        Assert.Equal(2, Get<Slot>("food2/foodArmature/slots/color").displayIndex);
        // food2's topping slot stays at display 0 while its colour slot shows 2.
        Assert.Equal(0, Get<Slot>("food2/foodArmature/slots/topping").displayIndex);
    }
}
