/*
 * A Unity asset that holds the keyboard's prompt sprites and, when enabled, adds each one to the
 * inherited table under a string key. Letter and special keys use literal names, while action
 * bindings use the names of ActionKeyName members, so a caller can look up a sprite by either kind
 * of key.
 */
using UnityEngine;

namespace Controller
{
    /// <summary>
    /// Lets the editor create this asset from the Data/keyboard menu entry, with Keyboard as its
    /// default file name.
    /// </summary>
    [CreateAssetMenu(fileName = "Keyboard", menuName = "Data/keyboard", order = 0)]
    public class KeyboardObject : ControllerObjectBase
    {
        /// <summary>
        /// Unity serializes public fields, so each sprite is set per asset in the inspector rather
        /// than in code.
        /// </summary>
        public Sprite leftArrow;
        public Sprite upArrow;
        public Sprite downArrow;
        public Sprite rightArrow;
        public Sprite a;
        public Sprite b;
        public Sprite c;
        public Sprite d;
        public Sprite e;
        public Sprite f;
        public Sprite g;
        public Sprite h;
        public Sprite i;
        public Sprite l;
        public Sprite m;
        public Sprite n;
        public Sprite w;
        public Sprite p;
        public Sprite q;
        public Sprite r;
        public Sprite s;
        public Sprite t;
        public Sprite u;
        public Sprite x;
        public Sprite z;
        public Sprite delete;
        public Sprite shift;
        public Sprite ctrl;
        public Sprite enter;
        public Sprite escape;
        public Sprite space;
        public Sprite battleEscape;
        public Sprite targetH;
        public Sprite targetV;
        public Sprite partyH;
        public Sprite partyV;
        public Sprite tabL1R1;
        public Sprite tabL2R2;
        public Sprite NaviUP;
        public Sprite NaviDown;
        public Sprite NaviLeft;
        public Sprite NaviRight;
        /// <summary>
        /// Runs whenever Unity enables the asset and fills the table that lookups rely on.
        /// </summary>
        protected override void OnEnable()
        {
            // The base setup runs before any entry is added here.
            base.OnEnable();
            table.Add("leftArrow", leftArrow);
            table.Add("upArrow", upArrow);
            table.Add("downArrow", downArrow);
            table.Add("rightArrow", rightArrow);
            table.Add("buttonWest", rightArrow);
            table.Add("a", a);
            table.Add("b", b);
            table.Add("c", c);
            table.Add("d", d);
            table.Add("e", e);
            table.Add("f", f);
            table.Add("h", h);
            table.Add("g", g);
            table.Add("i", i);
            table.Add("l", l);
            table.Add("m", m);
            table.Add("n", n);
            table.Add("p", p);
            table.Add("q", q);
            table.Add("r", r);
            table.Add("s", s);
            table.Add("t", t);
            table.Add("u", u);
            table.Add("w", w);
            table.Add("x", x);
            table.Add("z", z);
            table.Add("delete", delete);
            table.Add("shift", shift);
            table.Add("ctrl", ctrl);
            table.Add("enter", enter);
            table.Add("escape", escape);
            table.Add("space", space);
            // Enum keys come from ToString, so ActionKeyName.BattleEscape is stored under
            // "BattleEscape"; renaming an enum member changes the key callers must use.
            table.Add(ActionKeyName.BattleEscape.ToString(), battleEscape);
            table.Add(ActionKeyName.TargetH.ToString(), targetH);
            table.Add(ActionKeyName.TargetV.ToString(), targetV);
            table.Add(ActionKeyName.PartyH.ToString(), partyH);
            table.Add(ActionKeyName.TabL1R1.ToString(), tabL1R1);
            table.Add(ActionKeyName.TabL2R2.ToString(), tabL2R2);
            // The navigation actions Up, Down, Left and Right get their own sprites, kept apart
            // from the upArrow-style literal keys above.
            table.Add(ActionKeyName.Up.ToString(), NaviUP);
            table.Add(ActionKeyName.Down.ToString(), NaviDown);
            table.Add(ActionKeyName.Left.ToString(), NaviLeft);
            table.Add(ActionKeyName.Right.ToString(), NaviRight);
            table.Add(ActionKeyName.PartyV.ToString(), partyV);

        }
    }
}
