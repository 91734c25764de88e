using System.Collections.Generic;
using System.Linq;
using BRAROTIA.Labs.UI.ListView;
using BRAROTIA.Labs.UI.ListView.Demo;
using UnityEngine;
using Xunit;

namespace DrumsTests.Rules
{
    /// <summary>
    /// The static list view under the list-view demo: a refill keeps the one footer last, the height follows rows and footer.
    /// </summary>
    public class DemoRulesTests
    {
        [Fact]
        public void RefillKeepsTheFooterLastAndRemovingItGivesBackItsHeight()
        {
            using (var session = new Session(configure: o => o.Demo = "listview"))
            {
                session.Run("wait 0.5");
                var demo = Object.FindObjectOfType<ListViewDemoMainBehaviour>();
                var list = demo.InternalStaticListView;
                var container = (RectTransform)list.InternalVerticalLayoutGroup.transform;

                list.AddFooter(demo.InternalColorFooterBinder, "Second footer");
                list.Populate(demo.InternalBinder, new List<Color> { Color.black, Color.white });
                var children = Enumerable.Range(0, container.childCount).Select(container.GetChild).ToList();
                Assert.Equal(3, children.Count);
                Assert.Equal("Footer", children.Last().GetComponent<ColorFooterView>().InternalText.text);
                Assert.Equal(2 * 60 + 50, container.sizeDelta.y);

                list.RemoveFooter();
                Assert.Equal(2, container.childCount);
                Assert.Equal(2 * 60, container.sizeDelta.y);
            }
        }
    }
}
