namespace Util
{
    /// <summary>
    /// Instances are reused, so state from one spawn carries into the next.
    /// </summary>
    public interface IPoolListener
    {
        /// <summary>
        /// Gọi khi đối tượng được lấy ra từ Pool và kích hoạt layout.
        /// </summary>
        void OnSpawn();

        /// <summary>
        /// Gọi trước khi đối tượng bị trả lại Pool và vô hiệu hóa layout.
        /// </summary>
        void OnRecycle();
    }
}
