/*
 * Pairs one gesture menu kind with its list of gesture mappings. Its name and text are computed
 * from that kind on each read.
 */
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Mouse.Enums;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button;

public class GestureListInfo
{
    public GestureMenuType GestureMenu { get; set; }
    [JsonIgnoreEx]
    public string GestureMenuName => GestureMenu.ToString();

    [JsonIgnoreEx]
    public string GestureMenuText => GestureMenu.GetText();

    public List<GestureInfo> List { get; set; }

    public GestureListInfo(GestureMenuType funcType, List<GestureInfo> list)
    {
        GestureMenu = funcType;
        // The list is stored by reference, not copied, so the caller and this object share it.
        List = list;
    }

    /// <summary>
    /// 得到自定义手势默认值
    /// </summary>
    /// <returns></returns>
    public static GestureListInfo GetCustomDefault()
    {
        // The list has one entry for each of the four directions plus click, all unmapped (NULL
        // menu, NoAction), so a new custom menu starts with every gesture doing nothing.
        var customList = new List<GestureInfo>(5)
        {
            new(GestureType.Left, ButtonMenu.NULL, ButtonFunc.NoAction),
            new(GestureType.Right, ButtonMenu.NULL, ButtonFunc.NoAction),
            new(GestureType.Top, ButtonMenu.NULL, ButtonFunc.NoAction),
            new(GestureType.Bottom, ButtonMenu.NULL, ButtonFunc.NoAction),
            new(GestureType.Click, ButtonMenu.NULL, ButtonFunc.NoAction)
        };
        return new GestureListInfo(GestureMenuType.Custom, customList);
    }
}
