using UnityEngine;
using System.IO;

/*
 * Пустое связывание профилей.
 * Например в связи с сетевыми проблемами, когда мы пытаемся залогиниться
 * через соц. сеть, но у нас был локальный аккаунт без привязок.
 * Запрос привязывает профиль к соц. сети и переносит данные локального профиля
 * в соц. профиль.
 * Если "второй" профиль не пустой, запрос завершится с ошибкой и клиент получит
 * сообщение об этом. Чтобы перепривязать первый профиль в соц. сети, надо будет
 * использовать обычный запрос.
 */
public class SRBindEmpty : StorageRequest {

    public string socialID;

    public SRBindEmpty(string id) {
        socialID = id;
        command = new CommandInfo("social");
    }

    public override void Simulate() {
        Storage.socialBindLogin = socialID;
    }

    /// <summary>
    /// The leading string is a status; anything longer than 2 characters is an error text and the
    /// bind is not applied.
    /// </summary>
    public override void ParseData() {
        int i = 0;
        string res = Binary.ReadString(command.answer, ref i);
        
        //Если длина ответа больше - это ошибка
        if (res.Length > 2) {
            Fail();
            return;
        }
        //Логгинимся
        Storage.socialBindLogin = socialID;

        Finish();
    }

    public override void PrepareCommandData(RemoteBackend rbackend) {
        MemoryStream dat = new MemoryStream();
        // Layout: command code, our external id, social id. The order has to match the server.
        Binary.MSWriteUInt32(dat, (uint)RemoteBackend.Cline.CCODE._SOCIAL_EMPTY);
        Binary.MSWriteString(dat, RemoteBackend.externId);
        Binary.MSWriteString(dat, socialID);
        command.data = new byte[dat.Length];
        // GetBuffer may be longer than the stream, so only dat.Length bytes are copied.
        System.Buffer.BlockCopy(dat.GetBuffer(), 0, command.data, 0, command.data.Length);
    }
}
