// Stand-in for Damage Numbers Pro's DamageNumber (not the asset's code): Spawn copies the prefab at a position with its number or text; the copy lives for its lifetime on the engine clock, then calls its destroy event and is destroyed.
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace DamageNumbersPro
{
    public abstract class DamageNumber : MonoBehaviour
    {
        public bool permanent;
        public float lifetime = 2f;
        public bool enableNumber = true;
        public bool enableLeftText;
        public string leftText = "";
        [SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] private TMP_FontAsset m_Font;
        UnityAction m_DestroyEvent;
        float m_Age;
        bool m_Spawned;


        public void SetColor(Color newColor) => m_Color = newColor;
        public void SetFontMaterial(TMP_FontAsset font) => m_Font = font;
        public void SetDestroyEvent(UnityAction callback) => m_DestroyEvent = callback;


        public DamageNumber Spawn(Vector3 newPosition)
        {
            var go = Instantiate(gameObject);
            go.transform.position = newPosition;
            go.SetActive(true);
            var dn = go.GetComponent<DamageNumber>();
            dn.m_Spawned = true;
            dn.m_Age = 0f;
            return dn;
        }


        public DamageNumber Spawn(Vector3 newPosition, string newLeftText)
        {
            var dn = Spawn(newPosition);
            dn.enableNumber = false;
            dn.enableLeftText = true;
            dn.leftText = newLeftText;
            return dn;
        }


        public DamageNumber Spawn(Vector3 newPosition, string newLeftText, Color newColor)
        {
            var dn = Spawn(newPosition, newLeftText);
            dn.SetColor(newColor);
            return dn;
        }

        protected virtual void Update()
        {
            if (!m_Spawned || permanent) return;
            m_Age += Time.deltaTime;
            if (m_Age >= lifetime) DestroyDNP();
        }

        public void DestroyDNP()
        {
            m_Spawned = false;
            var cb = m_DestroyEvent;
            m_DestroyEvent = null;
            cb?.Invoke();
            Destroy(gameObject);
        }
    }

    public class DamageNumberGUI : DamageNumber { }
}
