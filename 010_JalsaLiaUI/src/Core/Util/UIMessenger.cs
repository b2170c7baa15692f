/*
 * Process-wide messenger that sends each message to one registered handler, chosen by sender and
 * message type. Register stores an action under a sender (null meaning no particular sender) and
 * typeof(T). It replaces any earlier entry with the same pair, so each pair holds at most one
 * handler. Unregister removes every entry of a sender. Send finds the entry with the same sender
 * whose type equals the message's runtime type, then invokes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace JalsaLia.UI.Core.Util
{
    public class UIMessenger
    {
        //1. 配送先リストを作る
        //リスト型
        List<ActionInfo> _list = new List<ActionInfo>();

        #region シングルトンパターン
        //static 型でインスタンスを作っておく
        private static UIMessenger _instance = new UIMessenger();
        public static UIMessenger Default
        {
            get
            {
                return _instance;
            }
        }

        #endregion


        //３つの命令
        //1. 登録：送り先を登録する。
        //2. 登録解除：送り先を登録解除する。
        //3. 送信：リスト内のコードの中で、同じ送り先＆同じデータ型が入っていたら
        //    コードを実行する

        #region 登録メソッド

        /// <summary>
        /// 登録：アプリケーションで署端するメソッドを登録する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="action"></param>
        public void Register<T>(Action<T> action)
        {
            this.Register<T>(null, action); //送り先modelが指定されなくてもOK
        }

        public void Register<T>(INotifyPropertyChanged sender, Action<T> action)
        {
            //null渡されていたら、そこでおしまい。リストに送る事も無い
            if (action == null)
            {
                return;
            }
            //受け取ったsender & データ型と同じ物が登録されていたら
            //リストから削除
            _list.RemoveAll(o => o.sender == sender && o.MessageType == typeof(T));


            //新しいメッセージボックスを登録
            ActionInfo info = new ActionInfo();
            info.MessageType = typeof(T);

            info.sender = sender;
            info.action = action;
            _list.Add(info);
        }


        #endregion

        #region 登録解除
        public void Unregister()
        {
            // With null, this removes only entries that were registered without a sender.
            Unregister(null);
        }

        public void Unregister(INotifyPropertyChanged sender)
        {
            //sender（データ）を削除する
            _list.RemoveAll(info => info.sender == sender);
        }

        #endregion

        #region インナークラス
        class ActionInfo
        {
            public Type MessageType { get; set; }
            public INotifyPropertyChanged sender { get; set; }
            public Delegate action { get; set; }
        }
        #endregion

        #region 送信メソッド
        public void Send<T>(T message)
        {
            this.Send<T>(null, message);
        }

        public void Send<T>(INotifyPropertyChanged sender, T message)
        {
            // Matching uses message.GetType(), the runtime type, not T, and senders are compared
            // by reference. A null message throws here.
            var actions = _list.Where(o => o.sender == sender && o.MessageType == message.GetType());
            if (actions.Count() == 0)
            {
                return;
            }

            var actionInfo = actions.First();
            if (actionInfo == null)
            {
                return;
            }
            Action<T> m = actionInfo.action as Action<T>;

            //該当処理を実行
            if (m != null)
            {
                m(message);
            }
            else
            {
                // Reached when the stored delegate is not an Action<T>. For example, a handler
                // registered as Register<Derived> and reached through Send<Base>(derivedObject)
                // matches on the runtime type, but its Action<Derived> does not cast to
                // Action<Base>. DynamicInvoke then binds the argument through reflection.
                actionInfo.action.DynamicInvoke(message);
            }
        }


        #endregion

    }
}
