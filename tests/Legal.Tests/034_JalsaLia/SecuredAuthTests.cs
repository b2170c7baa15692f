using System;
using System.IO;
using JalsaLia.SecuredStorage.Auth;
using Xunit;

namespace Legal.Tests.JalsaLia
{
    public class SecuredAuthTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "lcloud-safe-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void SaveAccount_StoresTheCredentialInTheSafeFileAndLoadAccountReadsItBack()
        {
            using (var auth = new SecuredAuth(_dir, "lcloud"))
            {
                // A new store is created with the owner entry already in it.
                Assert.True(File.Exists(Path.Combine(_dir, "lcloud")));
                Assert.NotNull(auth.LoadOwner());

                var ctx = new StorageOwnerAuthCtx { OwnerName = "O-100", UserName = "yamada", Password = "pw1", Description = "山田" };
                Assert.True(auth.SaveAccount("yamada", ctx));
                // Saving the same id again replaces the entry instead of adding a second token.
                ctx.Password = "pw2";
                Assert.True(auth.SaveAccount("yamada", ctx));

                Assert.True(ctx.Equals(auth.LoadAccount("yamada")));
                // An account that was never saved has no folder: null, not an empty context.
                Assert.Null(auth.LoadAccount("suzuki"));
            }

            // The data lives in the file, and the lock is released, so a new instance reads and writes it.
            using (var auth = new SecuredAuth(_dir, "lcloud"))
            {
                Assert.True(auth.SaveAccount("suzuki", new StorageOwnerAuthCtx { UserName = "suzuki" }));
                IStorageOwnerAuthCtx loaded = auth.LoadAccount("yamada");
                Assert.Equal("pw2", loaded.Password);
                Assert.Equal("O-100", loaded.OwnerName);
                Assert.Equal("山田", loaded.Description);
            }
        }

        [Fact]
        public void SaveOwner_IsKeptApartFromTheAccounts()
        {
            using (var auth = new SecuredAuth(_dir, "lcloud"))
            {
                Assert.True(auth.SaveOwner(new StorageOwnerAuthCtx { OwnerName = "O-1", UserName = "syncapi", Password = "secret" }));
                Assert.True(auth.SaveAccount("syncapi", new StorageOwnerAuthCtx { OwnerName = "O-1", UserName = "syncapi", Password = "other" }));

                Assert.Equal("secret", auth.LoadOwner().Password);
                Assert.Equal("other", auth.LoadAccount("syncapi").Password);
            }
        }

        [Fact]
        public void FailedSave_KeepsTheStoredEntryAndTheNextSaveStillWrites()
        {
            using (var auth = new SecuredAuth(_dir, "lcloud"))
            {
                Assert.True(auth.SaveOwner(new StorageOwnerAuthCtx { OwnerName = "O-1", UserName = "syncapi", Password = "secret" }));
                // The save fails after the old entry was cleared in the working copy.
                Assert.False(auth.SaveOwner(null));
                Assert.True(auth.SaveAccount("yamada", new StorageOwnerAuthCtx { UserName = "yamada", Password = "pw" }));
            }

            using (var auth = new SecuredAuth(_dir, "lcloud"))
            {
                Assert.Equal("secret", auth.LoadOwner().Password);
                Assert.Equal("pw", auth.LoadAccount("yamada").Password);
            }
        }
    }
}
