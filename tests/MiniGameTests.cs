/*
 * Plays the mini-games through host commands and checks what each pays or costs. Setup builds the
 * market to the level a game needs and then hooks CashManager's value-changed event, so every
 * later currency change lands in m_Changes as a currency and its difference. Changed looks up one
 * exact pair, so an assertion finds a payment even when other changes follow it. Helpers drive a
 * game to its point of interest: StartBaking and BakeBothPlates for the ovens, PlaceBlock with
 * Shape and Score for the compactor grid, OpenScanner and Product for the barcode list. Record
 * runs last so that setup cheats stay out of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Garderen.Tests
{
    // NOTE: The mini-games, played from the market: baking (level 4), the compactor game (level 3 on),
    // the slot machine and the barcode scanner (market menu), the code hunter (scanner, in Portuguese).
    public class MiniGameTests : GameTest
    {
        /// <summary>
        /// Each entry is a currency and its signed change, in the order the changes happened.
        /// </summary>
        private readonly List<KeyValuePair<Currency, int>> m_Changes = new List<KeyValuePair<Currency, int>>();

        private bool Changed(Currency currency, int amount)
        {
            // KeyValuePair compares both key and value, so only that exact amount in that currency
            // matches.
            return m_Changes.Contains(new KeyValuePair<Currency, int>(currency, amount));
        }

        // NOTE: The market built up level by level with the cheats the demo-market routine uses (a reload each, the staff
        // room upgraded from level 2 on); then the customers leave, so that only the player's actions change the money.
        // Every change of a currency from then on is recorded.
        private void UpgradedMarket(int level)
        {
            StartBareMarket();
            Cheat("help off");
            Cheat("tutorial off");
            // At most 30 rounds; the loop stops as soon as the level is reached, and the assert
            // below catches a shortfall.
            for (int i = 0; i < 30 && Market.Level < level; i++)
            {
                // From the staff-room level on, the staff room is upgraded before each market
                // upgrade.
                if (Market.Level >= GameManager.MARKET_LEVEL_STAFF_ROOM)
                {
                    Cheat("upgrade staff");
                }
                Cheat("upgrade market");
                Run("wait 5");
            }
            Run("wait 3");
            Assert.Equal(level, Market.Level);
            Cheat("customer spawn false");
            // With spawning off and the present customers removed, no purchase changes the money
            // after this point.
            Cheat("customer remove");
            Record();
        }

        private void Record()
        {
            // Records the difference newValue − oldValue; a start that takes money from 200 to 150
            // records (MONEY, −50).
            CashManager.GetInstance().OnValueChangedEvent += (currency, newValue, oldValue) => m_Changes.Add(new KeyValuePair<Currency, int>(currency, newValue - oldValue));
        }

        // NOTE: The first start into the bare market, cheats applied; currencies recorded from then on.
        private void OpenMarket(params string[] cheats)
        {
            StartBareMarket();
            foreach (string cheat in cheats)
            {
                Cheat(cheat);
            }
            Record();
        }

        // NOTE: Market menu → scanner: the slide show on the first visit, then the products of the downloaded EAN list.
        private string OpenScanner()
        {
            Run("tap MarketMenuButton");
            Run("tap ScanButton");
            // The slide show's ButtonOk opens the scanner; then up to 20 waits of one second
            // follow until the Scanned counter appears.
            string pager = Run("tap UIDialogSlideShow/Window/ButtonOk");
            for (int i = 0; i < 20 && !pager.Contains("Scanned"); i++)
            {
                pager += Run("wait 1");
            }
            Assert.Equal(Scene.BARCODEGAME, Scenes.Current);
            return pager;
        }

        private static EANEntity Product(int index)
        {
            // Inactive children are searched too; the pager's indexer gives the product view whose
            // Entity holds the EAN.
            return UnityEngine.Object.FindObjectOfType<UIScanController>().GetComponentInChildren<UIProductPager>(true)[index].Entity;
        }

        // NOTE: Staff bake at the station, then the player taps it and its current product, and pays the start.
        private string StartBaking()
        {
            BakingStation station = Singleton<ElementManager>.GetInstance().BakingStation;
            // The job is set directly instead of through the staff menu, and up to 30 seconds pass
            // until the station is staffed.
            Singleton<ActorManager>.GetInstance().Staff[0].JobConstraint = Intent.BAKE_UP;
            for (int i = 0; i < 10 && !station.IsStaffed; i++)
            {
                Run("wait 3");
            }
            Assert.True(station.IsStaffed);
            Run("tap BakingStation_1");
            // The product's button answers with the baking station's dialog; its ButtonOk starts
            // the game after the slide show is closed.
            Assert.Contains("Baking station", Run("tap UIElementMenu/ProductWheel/Product/Button"));
            string started = Run("tap ButtonOk") + Run("tap UIDialogSlideShow/Window/ButtonOk") + Run("wait 3");
            // Starting the game costs 50 money.
            Assert.True(Changed(Currency.MONEY, -50));
            return started;
        }

        // NOTE: Both plates baked at the right level (the second oven's level switched) and taken out in time; the answer
        // to the second door.
        private string BakeBothPlates()
        {
            Run("drag Plate_1 -200 580");
            // The second oven's level is switched before its plate goes in, so both plates bake at
            // their right levels.
            Run("tap Oven_2/Control");
            Run("drag Plate_2 -200 580");
            // Eight seconds of baking, then both doors are opened; the answer to the second shows
            // the count.
            Run("wait 8");
            Run("tap Oven_1/Door");
            return Run("tap Oven_2/Door");
        }

        [Fact]
        public void BakingAtTheRightLevelAndTakenOutInTimeWinsPackages()
        {
            UpgradedMarket(4);
            Assert.Contains("UIBakingGame/Content/Ovens/Oven_1/Door", StartBaking());

            // A count of 2 means both plates came out well baked.
            Assert.Contains("Counter/Text \"2\"", BakeBothPlates());

            string result = Run("wait 60");
            Assert.Contains("Well baked!", result);
            Assert.Contains("Reward/Amount \"2\"", result);
            Assert.True(Changed(Currency.PACKAGES_BACKERY_1, 2));
        }

        [Fact]
        public void BakingAtTheWrongLevelOrTooLongBurnsThePlateAndTheGameFails()
        {
            UpgradedMarket(4);
            StartBaking();

            // The plates go in the reverse order with oven 2 left unswitched, and bake for 13
            // seconds instead of 8, so neither counts when taken out.
            Run("drag Plate_2 -200 580");
            Run("drag Plate_1 -200 580");
            Run("wait 13");
            Assert.DoesNotContain("Counter/Text", Run("tap Oven_1/Door") + Run("tap Oven_2/Door"));

            Assert.Contains("Burnt!", Run("wait 60"));
        }

        [Fact]
        public void BakingWithoutTheMoneyIsRefusedAndCancellingKeepsThePackagesBaked()
        {
            UpgradedMarket(4);
            // Takes away exactly the money there is, leaving 0.
            Cheat("cash 0 -" + Value(Currency.MONEY));
            Run("tap BakingStation_1");
            Run("tap UIElementMenu/ProductWheel/Product/Button");
            // The baking game does not open without the 50 money, and nothing is taken.
            Assert.DoesNotContain("UIBakingGame", Run("screen"));
            Assert.Equal(0, Value(Currency.MONEY));
            Run("tap ButtonOk");
            Run("tap CancelButton");

            // 100 is enough for the 50 that the start costs.
            Cheat("cash 100");
            StartBaking();
            BakeBothPlates();
            // Closing the game early asks for confirmation; confirming still pays the two packages
            // already baked.
            Run("tap UIBakingGame/Close");
            Assert.Contains("Well baked!", Run("tap UIDialogDual/Window/Positive/ButtonOk"));
            Assert.True(Changed(Currency.PACKAGES_BACKERY_1, 2));
        }

        // NOTE: Turns and moves the falling block (the game's own moves, which tap and drag make) to where it completes
        // the most rows and leaves the fewest holes and the lowest stack, and lets it land there.
        private static void PlaceBlock(UITetrisGame game)
        {
            int bestScore = int.MinValue, bestLeft = 0;
            string bestShape = null;
            game.Move(0, -1);
            game.Move(0, -1);
            // Rotate runs at the end of each turn, so four turns bring the block back to where it
            // began.
            for (int turns = 0; turns < 4; turns++, game.Rotate())
            {
                Vector2Int[] cells = game.CurrentCells;
                for (int left = 0; left < UITetrisGame.GRID_WIDTH; left++)
                {
                    // Shifts the block so that its leftmost cell sits in column left.
                    Vector2Int[] moved = cells.Select(c => c + new Vector2Int(left - cells.Min(o => o.x), 0)).ToArray();
                    // Positions where a cell is off the grid or on an occupied cell are skipped.
                    if (!moved.All(game.Grid.IsFree))
                    {
                        continue;
                    }
                    // Drops the block cell by cell until it would hit the floor or the stack.
                    while (moved.All(c => game.Grid.IsFree(c + Vector2Int.down)))
                    {
                        moved = moved.Select(c => c + Vector2Int.down).ToArray();
                    }
                    int score = Score(game.Grid, moved);
                    if (score > bestScore)
                    {
                        bestScore = score;
                        // The normalized shape is kept rather than the number of turns, and the
                        // block is turned back below until it matches.
                        bestShape = Shape(cells);
                        bestLeft = left;
                    }
                }
            }
            for (int i = 0; i < 4 && Shape(game.CurrentCells) != bestShape; i++)
            {
                game.Rotate();
            }
            int dx = bestLeft - game.CurrentCells.Min(c => c.x);
            // Move answers false when the step is blocked, which ends the shift early.
            while (dx != 0 && game.Move(Math.Sign(dx), 0))
            {
                dx -= Math.Sign(dx);
            }
            while (game.Move(0, -1))
            {
            }
            game.Fall();
        }

        private static string Shape(Vector2Int[] cells)
        {
            // Moves the cells so the lowest x and y become 0, sorts them and joins them; (3,5) and
            // (4,5) give "(0, 0) (1, 0)" at any position.
            return string.Join(" ", cells.Select(c => c - new Vector2Int(cells.Min(o => o.x), cells.Min(o => o.y))).OrderBy(c => c.x).ThenBy(c => c.y));
        }

        // NOTE: The rows completed, then (once they are packed) the holes, the stack's height and its bumps.
        private static int Score(TetrisGrid grid, Vector2Int[] block)
        {
            const int W = UITetrisGame.GRID_WIDTH, H = UITetrisGame.GRID_HEIGHT;
            // Row 0 is the bottom; a cell counts as filled when the grid holds it or the placed
            // block covers it.
            List<bool[]> rows = Enumerable.Range(0, H).Select(y => Enumerable.Range(0, W).Select(x => !grid.IsFree(new Vector2Int(x, y)) || block.Contains(new Vector2Int(x, y))).ToArray()).ToList();
            // RemoveAll drops the complete rows and returns their number, so the rows above move
            // down as when cleared.
            int packed = rows.RemoveAll(row => row.All(filled => filled));
            int holes = 0, heights = 0, bumps = 0, previous = -1;
            for (int x = 0; x < W; x++)
            {
                // The column's height is the index of its highest filled row plus one, 0 for an
                // empty column.
                int height = rows.FindLastIndex(row => row[x]) + 1;
                // A hole is an empty cell below the column's height.
                holes += rows.Take(height).Count(row => !row[x]);
                heights += height;
                bumps += previous < 0 ? 0 : Math.Abs(height - previous);
                previous = height;
            }
            // One row cleared with no holes, heights summing to 10 and bumps of 2 gives 76 − 510 −
            // 36 = −470; the highest score wins.
            return 76 * packed - 36 * holes - 51 * heights - 18 * bumps;
        }

        [Fact]
        public void PackingTheFullCompactorsWasteIntoRowsEmptiesIt()
        {
            UpgradedMarket(3);
            // Filling the compactor to 100 brings up the full-compactor dialog; it is cancelled,
            // and the indicator opens the game with a target of 8 rows.
            Assert.Contains("The compactor is full", Cheat("compactor fill 100"));
            Run("tap ButtonCancel");
            Assert.Contains("Counter \"0/8\"", Run("tap Compactor_1/Canvas/Indicator"));

            UITetrisGame game = UI.GetInstance().Find<UITetrisGame>();
            // NOTE: The grid, 400 × 600 px at the screen's centre (960, 540), in cells of 50 px from the bottom left.
            string grid = Run("tree UITetrisGame/Grid");
            // The grid's left edge lies at 960 − 200 = 760 and its bottom at 540 − 300 = 240, so
            // cell (0, 0) has its centre at (785, 265), and each cell adds 50.
            Assert.All(game.CurrentCells, c => Assert.Contains(string.Format("Block(Clone) @{0},{1}", 785 + 50 * c.x, 265 + 50 * c.y), grid));
            // At most 200 blocks are placed, until the game ends.
            for (int i = 0; i < 200 && game.IsStarted; i++)
            {
                PlaceBlock(game);
            }
            string result = Run("screen");
            Assert.Contains("Well packed!", result);
            Assert.Contains("Amount \"" + game.ClearedRows + "\"", result);
            Assert.True(game.ClearedRows >= 8);
            // A won game empties the compactor completely, and ButtonOk leaves no indicator on it.
            Assert.Equal(0f, Market.WasteProgress);
            Assert.DoesNotContain("Compactor_1/Canvas/Indicator", Run("tap ButtonOk"));
        }

        [Fact]
        public void WasteThatDoesNotFitAnyMoreFailsTheGameAndTheCompactorStaysFull()
        {
            UpgradedMarket(3);
            Cheat("compactor fill 100");
            // ButtonOk opens the game straight from the full-compactor dialog, and closing it asks
            // for confirmation.
            Run("tap ButtonOk");
            Run("tap UITetrisGame/Close");
            Assert.Contains("Stop packing?", Run("screen"));
            // Confirming removes the game from the screen, while the compactor stays full.
            Assert.Contains("- CanvasScreen/UITetrisGame/Close", Run("tap ButtonOk"));
            Assert.Equal(1f, Market.WasteProgress);

            Run("tap Compactor_1/Canvas/Indicator");
            UITetrisGame game = UI.GetInstance().Find<UITetrisGame>();
            int left = game.CurrentCells.Min(c => c.x);
            // A drag of 100 pixels to the left is two cells of 50; the block stops at column 0.
            Run("drag DragArea -100 0");
            Assert.Equal(Math.Max(0, left - 2), game.CurrentCells.Min(c => c.x));
            // NOTE: A drag longer than a fall step, begun on a block at the bottom: it lands during the drag, and the
            // next block stays where it appeared.
            while (game.Move(0, -1))
            {
            }
            Headless.Drag(game.GetComponentInChildren<TetrisDragArea>().gameObject, new Vector2(200, -600), 60);
            // The next block stays in the top row, where it appeared.
            Assert.Equal(UITetrisGame.GRID_HEIGHT - 1, game.CurrentCells.Max(c => c.y));
            string result = "";
            // Each long downward drag lands a block; after at most 30 the stack reaches the top
            // and the game fails.
            for (int i = 0; i < 30 && !result.Contains("Out of space"); i++)
            {
                result = Run("drag DragArea 0 -600");
            }
            Assert.Contains("Out of space", result);
            Assert.Equal(1f, Market.WasteProgress);
        }
    
        [Fact]
        public void TheSlotMachineTakesACoinAndPaysThePremiumGoodTheReelsShow()
        {
            // The cheat leaves exactly one coin, which the lever spends, as the following "Coins
            // 0" shows.
            OpenMarket("cash 11 1");
            Run("tap MarketMenuButton");
            Assert.Contains("UISlotMachine/Lever", Run("tap SlotButton"));
            Assert.Contains("Coins \"0\"", Run("tap Lever"));
            // The lever shows as a button again once the reels have stopped.
            Assert.Contains("Lever [button]", Run("wait 10"));

            Currency[] reels = UI.GetInstance().Find<UISlotMachine>().GetComponentsInChildren<UISlotView>().Select(r => r.GetCenteredCurrency()).ToArray();
            int kinds = reels.Distinct().Count();
            // With two kinds, the currency shown twice wins; with one or three kinds, the middle
            // reel's.
            Currency won = kinds == 2 ? reels.GroupBy(r => r).First(g => g.Count() == 2).Key : reels[1];
            Assert.True(Changed(Currency.COINS, -1));
            // Three alike pay 6, two alike 2 and all different 1; reels A, A, B give kinds 2 and a
            // win of 2 of A.
            Assert.True(Changed(won, new[] { 6, 2, 1 }[kinds - 1]));
        }

        [Fact]
        public void WithoutCoinsTheSlotMachineStaysClosed()
        {
            OpenMarket();
            Run("tap MarketMenuButton");
            Assert.Contains("You need a coin", Run("tap SlotButton"));
            Assert.DoesNotContain("UISlotMachine", Run("screen"));
        }

        [Fact]
        public void ScanningTheShownProductsBarcodeWinsACoin()
        {
            OpenMarket();
            // The list holds nine products, none scanned yet.
            Assert.Contains("Scanned \"0/9\"", OpenScanner());
            EANEntity product = Product(0);
            Assert.StartsWith("500", product.Code);
            Assert.Contains("Name \"" + product.Name + "\"", Run("tap Products/Product"));

            string scanned = Run("scan " + product.Code);
            Assert.Contains("Scanned \"1/9\"", scanned);
            // A scanned product's button is disabled, and the scan pays one coin.
            Assert.Contains("Products/Product [button, disabled]", scanned);
            Assert.True(Changed(Currency.COINS, 1));
            // Tapping another product afterwards shows no error.
            Assert.DoesNotContain("This is not the product", Run("tap Products/Product_2") + Run("wait 1"));
        }

        [Fact]
        public void AnotherProductsBarcodeIsAnErrorUntilTheRightOneIsScanned()
        {
            OpenMarket();
            OpenScanner();
            EANEntity wanted = Product(1);
            // The second product is selected, then the first one's code is scanned.
            Run("tap Products/Product_2");
            Assert.Contains("This is not the product", Run("scan " + Product(0).Code));
            // The wrong scan pays nothing.
            Assert.DoesNotContain(m_Changes, change => change.Key == Currency.COINS);
            Run("tap ButtonOk");
            Assert.DoesNotContain("This is not the product", Run("wait 1") + Run("screen"));

            Assert.Contains("Scanned \"1/9\"", Run("scan " + wanted.Code));
            Assert.True(Changed(Currency.COINS, 1));
        }

        // NOTE: The scanner scene starts behind the loader, which stays until the product list has come.
        [Fact]
        public void TheLoaderStaysUntilTheProductListHasCome()
        {
            OpenMarket();
            Run("tap MarketMenuButton");
            Run("tap ScanButton");
            // Tapped through its game object rather than with Run, so that the frames can be
            // stepped one at a time after it.
            Headless.Tap(GarderenHost.GameHost.Find("UIDialogSlideShow/Window/ButtonOk"));
            // Steps up to 100 frames until the scan controller exists, then one more, and the
            // loader must still be showing.
            for (int i = 0; i < 100 && UnityEngine.Object.FindObjectOfType<UIScanController>() == null; i++)
            {
                Headless.Step();
            }
            Headless.Step();
            Assert.True(SceneLoader.GetInstance().IsActive);
            // A second of waiting brings the list, and the loader is gone.
            Assert.Contains("Scanned \"0/9\"", Run("wait 1"));
            Assert.False(SceneLoader.GetInstance().IsActive);
        }

        // NOTE: A web service whose list for the country holds no product: the download ends all the same.
        [Fact]
        public void AnEmptyProductListEndsTheDownload()
        {
            OpenMarket();
            // Port 0 lets the system pick a free port; the listener is stopped again so that the
            // HTTP server can take it.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string address = BestHTTP.HTTPManager.ServerAddress;
            using (var server = new System.Net.HttpListener())
            {
                server.Prefixes.Add(url + "/");
                server.Start();
                // A background task answers the one expected request with an empty list of EANs.
                System.Threading.Tasks.Task.Run(() =>
                {
                    var context = server.GetContext();
                    byte[] body = System.Text.Encoding.UTF8.GetBytes("{\"eans\": []}");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });
                BestHTTP.HTTPManager.ServerAddress = url;
                try
                {
                    OpenScanner();
                    Assert.False(SceneLoader.GetInstance().IsActive);
                    // With an empty list there is no product at index 0, and the loader is closed.
                    Assert.Null(Product(0));
                }
                finally
                {
                    // The game's server address is set back in finally, whether the asserts pass
                    // or not.
                    BestHTTP.HTTPManager.ServerAddress = address;
                }
            }
        }

        [Fact]
        public void ChangingTheCountryLoadsItsProductsAndBackLeadsToTheMarket()
        {
            OpenMarket();
            OpenScanner();
            Run("tap ButtonCountry");
            Run("tap Content/DE");
            Run("tap CountrySelect/Accept");
            // Waits up to 20 seconds until the first product carries a code starting with 400, the
            // list for DE.
            RunUntil(() => Product(0) != null && Product(0).Code.StartsWith("400"), 20);
            Assert.StartsWith("400", Product(0).Code);

            Run("tap Products/Product");
            Run("scan " + Product(0).Code);
            // ButtonBack leads from the scanner to the market menu, and the coin won there stays.
            Assert.Contains("UIMarketMenu", Run("tap ButtonBack") + Run("wait 2"));
            Assert.Equal(Scene.MARKET, Scenes.Current);
            Assert.Equal(1, Value(Currency.COINS));
        }

        [Fact]
        public void CoinsWonInTheScannerAreKeptWhenTheGameIsQuitThere()
        {
            OpenMarket();
            OpenScanner();
            Run("tap Products/Product");
            Run("scan " + Product(0).Code);
            // Restart quits the game, which saves it, then starts it again; the coin won in the
            // scanner is still there.
            Restart();
            Assert.Equal(1, Value(Currency.COINS));
        }

        [Fact]
        public void TheCodeHunterInPortuguesePaysAValidCodeOnceADay()
        {
            OpenMarket("language PT");
            OpenScanner();
            // In Portuguese a help bubble opens with the scanner and is closed first; the product
            // button then shows the code hunter.
            Run("tap UIDialogHelp/Bubble/ButtonClose");
            Assert.Contains("CodeHunter/Code", Run("tap Products/Product"));
            Run("tap CodeHunter/Code");
            Run("type 12345");
            Assert.Contains("This code is not valid", Run("tap CodeHunter/Submit"));
            Run("tap ButtonOk");

            Run("tap CodeHunter/Code");
            // A product's code from the list is accepted and brings up a present dialog.
            Run("type " + Product(5).Code);
            Assert.Contains("UIDialogPresent", Run("tap CodeHunter/Submit"));
            // The present is tapped, given two seconds, and tapped again; at least one currency
            // then goes up.
            Run("tap UIDialogPresent/Present");
            Run("wait 2");
            Run("tap UIDialogPresent/Present");
            Assert.Contains(m_Changes, change => change.Value > 0);

            // The same day, the next product's button answers that the code was already used.
            Assert.Contains("already used this code today", Run("tap Products/Product_2"));
        }
    }
}
