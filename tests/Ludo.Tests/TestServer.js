// The server stand-in as the tests run it: the same server, plus what only the tests may do, as
// lines on its standard input: `paid <txn_id>` marks a deposit paid (the payment gateway stand-in
// never does), `win_wallet <mobile> <amount>` and `main_wallet <mobile> <amount>` set a user's
// wallet, `total_match <mobile> <n>` and `total_win <mobile> <n>` the user's games and wins,
// `unnamed <mobile>` leaves the user with no name. Each line is answered with `done <line>` on
// standard output.
const ctx = require('../../stubs/server/server.js');

require('readline').createInterface({ input: process.stdin }).on('line', (line) => {
  const [what, key, amount] = line.trim().split(/\s+/);
  if (what === 'paid') ctx.state.transactions.filter((t) => t.txn_id === key).forEach((t) => { t.paid = true; });
  const user = ctx.byMobile(key);
  if (['win_wallet', 'main_wallet', 'total_match', 'total_win'].includes(what) && user) user[what] = Number(amount);
  if (what === 'unnamed' && user) user.name = user.display_name = null;
  console.log('done ' + line);
});
