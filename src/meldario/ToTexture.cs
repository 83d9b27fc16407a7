using UnityEngine;
using UnityEngine.UI;

namespace meldario
{
    /// <summary>
    /// Copies renderTexture into a new sprite each time the object is enabled.
    /// </summary>
    public class ToTexture : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;
        public RenderTexture renderTexture;
        private Sprite outputSprite;
        void OnEnable()
        {
            RenderToTexture();
        }
        public   void RenderToTexture()
        {
            // 获取 RenderTexture 中的像素数据
            int width = renderTexture.width;
            int height = renderTexture.height;

            // 将 RenderTexture 的像素数据读取到 Texture2D 中
            Texture2D resultTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            // ReadPixels reads from the active RenderTexture, so this must be set first.
            RenderTexture.active = renderTexture;
            resultTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            // Apply uploads the read pixels before the sprite uses the texture.
            resultTexture.Apply();

            // 上一次生成的 Sprite 和 Texture2D 不再使用
            if (outputSprite != null)
            {
                Destroy(outputSprite.texture);
                Destroy(outputSprite);
            }
            // 创建新的 Sprite 对象，将 Texture2D 转换为 Sprite
            outputSprite = Sprite.Create(resultTexture, new Rect(0, 0, resultTexture.width, resultTexture.height), new Vector2(0.5f, 0.5f));

            // 将 Sprite 应用到 SpriteRenderer 组件上
            spriteRenderer.sprite = outputSprite;
        }
    }
}
