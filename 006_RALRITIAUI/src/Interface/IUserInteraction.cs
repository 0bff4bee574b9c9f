/*
 * Disposable user-interaction handle exposing one call, SwitchToACAD.
 */
namespace DormeLix.Presenter.Interface
{
    using System;

    /// <summary>
    ///     用户交互接口
    /// </summary>
    public interface IUserInteraction : IDisposable
    {
        void SwitchToACAD();
    }
}
